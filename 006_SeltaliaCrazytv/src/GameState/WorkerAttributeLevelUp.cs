/*
 * Trains one chosen attribute of a worker in steps of 10 points while the process is unpaused and
 * the worker has arrived. Callers check an attribute with TrySetAttribute, then choose it with
 * SetAttribute, which also fixes InitialDuration. Each update charges the station once per run,
 * adds points and recomputes RemainingDuration. When the worker raises the chosen attribute's
 * level, Reset pauses the process, clears the choice and payment, and raises AttributeRaised. Room
 * is cast to CubefarmRoom when a run ends, so the process is expected to sit in such a room.
 */
using System;
using System.Runtime.CompilerServices;

namespace Seltalia.Crazytv.GameState
{
	[Serializable]
	public class WorkerAttributeLevelUp:PausableProcess
	{
		private const float PRICE_MULTIPLYER = 10;
		private const int ATTRIBUTE_INCREASE = 10;

		protected readonly Crazytv.GameSystem.Network.NetworkVar<Worker> worker;
		protected readonly Crazytv.GameSystem.Network.NetworkVar<EmployeeAttribute> levelUpAttribute;
		/// <summary>
		/// Holds whether an attribute has been chosen, so the attribute field is only read while
		/// this is false.
		/// </summary>
		protected readonly Crazytv.GameSystem.Network.NetworkVar<bool> levelUpAttributeIsNull;
		protected readonly Crazytv.GameSystem.Network.NetworkVar<bool> hasPayed;
		protected readonly Crazytv.GameSystem.Network.NetworkVar<bool> isWorkerArrived;
		protected readonly Crazytv.GameSystem.Network.NetworkVar<int> remainingDuration;
		protected readonly Crazytv.GameSystem.Network.NetworkVar<int> initialDuration;

		private Action attributeRaised;

		public Worker Worker
		{
			get { return worker; }
		}

		public EmployeeAttribute LevelUpAttribute
		{
			get
			{
				return levelUpAttribute;
			}
		}

		public bool LevelUpAttributeIsNull
		{
			get
			{
				return levelUpAttributeIsNull;
			}
		}

		public bool HasPayed
		{
			get
			{
				return hasPayed;
			}
		}

		public bool IsWorkerArrived
		{
			get
			{
				return isWorkerArrived;
			}
			set
			{
				// On arrival the worker is taken out of the station's free-employee list, so it is
				// not assigned elsewhere during training.
				if (value && Worker.Station.FreeEmployees.Contains(Worker))
					Worker.Station.FreeEmployees.Remove(Worker);

				isWorkerArrived.Set(value);
			}
		}

		public int RemainingDuration
		{
			get
			{
				return remainingDuration;
			}
		}

		public int InitialDuration
		{
			get
			{
				return initialDuration;
			}
		}

		public event Action AttributeRaised
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				attributeRaised += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				attributeRaised -= value;
			}
		}

		public WorkerAttributeLevelUp(int objectId) : base(objectId)
		{}

		public WorkerAttributeLevelUp(Worker worker)
		{
			// The worker is stored before OnInitObject runs, because the init overrides below read
			// Worker to subscribe to its AttributeChanged event.
			this.worker.Set(worker);
			levelUpAttributeIsNull.Set(true);
			OnInitObject(false);
		}

		protected override void OnInitObjectClient()
		{
			Worker.AttributeChanged += OnAttributeRaised;
			base.OnInitObjectClient();
		}

		protected override void OnInitObjectServer(bool isSaveGame)
		{
			Worker.AttributeChanged += OnAttributeRaised;
			base.OnInitObjectServer(isSaveGame);
		}

		public override void On_SimulationUpdate()
		{
			base.On_SimulationUpdate();
			// With no attribute chosen the process forces itself paused.
			if (LevelUpAttributeIsNull)
				IsPaused = true;
			if (IsPaused || !IsWorkerArrived)
				return;
			//Level up 
			EmployeeAttribute attr = LevelUpAttribute;
			// The station pays once per run. hasPayed is cleared only by Reset, so later updates
			// in the same run add points for free.
			if (!HasPayed)
			{
				Worker.Station.DecreaseMoney(GetPrice(attr), MoneyDecreaseReason.PersonellCosts);
				hasPayed.Set(true);
			}
			Worker.IncreaseAttributePoints(attr, ATTRIBUTE_INCREASE);
			if (Worker == null)
				return;
			SetRemainingDuration(attr);
			// When no points remain, the room's in-progress flag is cleared.
			if (RemainingDuration <= 0)
				(Room as CubefarmRoom).AttributeRiseInProgress = false;
		}

		
		public bool CheckAttribute(EmployeeAttribute attribute)
		{
			// Training is possible only below level 5.
			return Worker[attribute] < 5;
		}

		/// <returns>free of charge if the worker has already a level 5 attribute,
		/// otherwise the cost.</returns>
		public int GetPrice(EmployeeAttribute attribute)
		{
			if (Worker[attribute] == 5)
				return 0;
			// Cost depends on the current level and the points already earned at it. It is then
			// scaled by the training_price tech modifier.
			int cost = GameData.Instance.AttributeData.GetCosts(Worker[attribute], Worker.GetAttributePoints(attribute));
			return (int)Worker.Station.TechTree.modifyValue(TechData.Modifier.training_price, cost);
		}

		internal int SetRemainingDuration(EmployeeAttribute attr)
		{
			int val = CalculateRemainingDuration(attr);
			this.remainingDuration.Set(val);
			return val;
		}

		public int CalculateRemainingDuration(EmployeeAttribute attr)
		{
			// Integer division by 10 gives the number of update steps left. For example, 100
			// level-up points minus 35 earned leaves 65, which gives 6 steps, and that is then
			// scaled by the training_time modifier.
			return (int)Worker.Station.TechTree.modifyValue(TechData.Modifier.training_time,
				(Worker.GetLevelUpPoints(attr) - Worker.GetAttributePoints(attr)) / ATTRIBUTE_INCREASE); 
		}

		private void OnAttributeRaised(EmployeeAttribute attribute, int value)
		{
			// Changes to other attributes are ignored.
			if (attribute != LevelUpAttribute)
				return;
			Reset();
			if (attributeRaised != null)
				attributeRaised();
		}

		public void Reset()
		{
			isPaused.Set(true);
			hasPayed.Set(false);
			levelUpAttributeIsNull.Set(true);
			(Room as CubefarmRoom).AttributeRiseInProgress = false;
		}

		public bool TrySetAttribute(EmployeeAttribute attribute)
		{
			// Only checks and stores nothing. Choosing the attribute that is already selected
			// passes, but choosing a different one fails until Reset clears the choice.
			if (Worker[attribute] >= 5 ||
				(!levelUpAttributeIsNull && levelUpAttribute != attribute))
				return false;
			return true;
		}

		public void SetAttribute(EmployeeAttribute attribute)
		{
			levelUpAttribute.Set(attribute);
			levelUpAttributeIsNull.Set(false);
			// The initial and remaining durations start at the same computed value.
			initialDuration.Set(SetRemainingDuration(attribute));
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				// Unsubscribes before clearing the worker, because the handler is attached to that
				// worker.
				Worker.AttributeChanged -= OnAttributeRaised;
				worker.Set(null);
				levelUpAttributeIsNull.Set(true);
			}
			base.Dispose(isDisposing);
		}
	}
}
