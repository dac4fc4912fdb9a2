/*
 * Keeps a station's money history: each income or outgo is added to a per-reason total at the
 * current day-time, and the station's balance right after is stored in a bank statement under the
 * same time. MaxMoney tracks the largest magnitude met so far, either a single amount or an
 * absolute balance. GetLastChange reads the statement back as the balance in force at a given
 * time.
 */
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.LogSystem;

#region Using Directives
using System;
using System.Linq;
#endregion

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class MoneyStats : GameObject
    {
        /// <summary>
        /// Balance snapshot per day-time; several changes at one time keep only the last balance.
        /// </summary>
        public readonly NetworkDictionary<DayTimeData, int> BankStatement;
        public readonly NetworkNestedDictionary<MoneyIncreaseReason, DayTimeData, int> Income;
        public readonly NetworkNestedDictionary<MoneyDecreaseReason, DayTimeData, int> Outgo;
        protected readonly NetworkVar<Station> station;
        protected readonly NetworkVar<int> maxMoney;

        protected Station Station { get { return station; } }

        public int MaxMoney { get { return maxMoney; } }

        public MoneyStats(int objectId)
            : base(objectId)
        {
        }

        /// <summary>
        /// Constructor of MoneyStats.
        /// </summary>
        /// <param name="station">Station</param>
        public MoneyStats(Station station)
        {
            // One inner map is created per reason, so the Income and Outgo lookups in AddIncome
            // and AddOutgo always find their reason.
            this.station.Set(station);
            foreach (MoneyIncreaseReason mir in Enum.GetValues(typeof(MoneyIncreaseReason)))
            {
                Income.Add(mir, new NetworkDictionary<DayTimeData, int>());
            }
            foreach (MoneyDecreaseReason mdr in Enum.GetValues(typeof(MoneyDecreaseReason)))
            {
                Outgo.Add(mdr, new NetworkDictionary<DayTimeData, int>());
            }
            // The peak starts at the station's money at construction.
            maxMoney.Set(station.Money);
        }

        public void AddIncome(int money, MoneyIncreaseReason reason)
        {
            DayTimeData time = Game.Instance.Time.GetCurrentDayTimeData();
            
            // Amounts booked at the same day-time add up, e.g. 100 then 50 give 150.
            if (Income[reason].ContainsKey(time))
                Income.AddOrChangeInnerData(reason, time, Income[reason][time] + money);
            else
                Income.AddOrChangeInnerData(reason, time, money);

            AddCurrentMoney(time);

            // The single amount is compared, not the running total for that time.
            if (money > MaxMoney)
                maxMoney.Set(money);
        }

        public void AddOutgo(int money, MoneyDecreaseReason reason)
        {
            DayTimeData time = Game.Instance.Time.GetCurrentDayTimeData();

            if (Outgo[reason].ContainsKey(time))
                Outgo.AddOrChangeInnerData(reason, time, Outgo[reason][time] + money);
            else
                Outgo.AddOrChangeInnerData(reason, time, money);

            AddCurrentMoney(time);

            if (money > MaxMoney)
                maxMoney.Set(money);
        }

        private void AddCurrentMoney(DayTimeData dayTime)
        {
            if (BankStatement.ContainsKey(dayTime))
                BankStatement[dayTime] = Station.Money;
            else
                BankStatement.Add(dayTime, Station.Money);

            // Absolute value counts debts too, e.g. a balance of -500 with MaxMoney 300 raises it
            // to 500.
            if(Math.Abs(BankStatement[dayTime]) > MaxMoney)
                maxMoney.Set(Math.Abs(BankStatement[dayTime]));
        }

        public int GetLastChange(DayTimeData dayTime)
        {
            // The lookup scans the keys in enumeration order and assumes they are ascending in
            // time. It returns the balance of the last key not after dayTime. When no key lies at
            // or before dayTime, a time one minute before the start of day 0 is used, which yields
            // the current Money or 0.
            DayTimeData realTimeStamp = (BankStatement.Keys.Count > 0 && !(BankStatement.Keys.First() > dayTime)) ? BankStatement.Keys.First() : new DayTimeData(0, GameData.Instance.WorkDayCalculator.BeginOfDay - TimeData.OneMinute);
            foreach (DayTimeData key in BankStatement.Keys)
            {
                if (key > dayTime)
                {
                    // Returns the balance of the last key before the first later key; if the
                    // fallback time is no key, the station's current money.
                    return BankStatement.ContainsKey(realTimeStamp) ? BankStatement[realTimeStamp] : Station.Money;
                }
                else realTimeStamp = key;
            }
            Logging.Warn(ToString() + "GetLastChange(): no match for <" + dayTime.ToString() + "> found. 0 will be returned");
            // No key lies after dayTime, so the last key's balance is returned, or 0 when the
            // statement is empty.
            return BankStatement.ContainsKey(realTimeStamp) ? BankStatement[realTimeStamp] : 0;
        }
    }
}
