using System;
using System.Collections;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Maps elevator stations to floor levels, one station per level. The lobby is registered at
    /// construction.
    /// </summary>
    [Serializable]
    public class Elevator : GameObject
    {
        public const byte LOBBY_FLOOR_LEVEL = 0;

        protected readonly NetworkVar<Game> gameState;
        
        protected readonly NetworkDictionary<ElevatorStation, byte> stations;
        protected readonly NetworkVar<Lobby> neutralStation;

        public ICollection<ElevatorStation> Stations { get { return stations.Keys; } }
        public Lobby NeutralStation { get { return neutralStation; } }

        public Elevator(int objectId) : base(objectId) { }
        public Elevator(Game gameState)
        {
            this.gameState.Set(gameState);
            this.neutralStation.Set(new Lobby(gameState));
            RegisterStation(this.NeutralStation);
        }
        
        /// <summary>
        /// add a station, only one station per level allowed
        /// </summary>
        /// <param name="station"></param>
        public void RegisterStation(ElevatorStation station)
        {
            // Re-registering replaces the station's old level. If the new level is taken, this
            // throws and the station stays unregistered.
            if(stations.ContainsKey(station))
                stations.Remove(station);
            if (stations.ContainsValue(station.FloorLevel))
                throw new Exception("only one station per station floorLevel allowed");
            stations.Add(station, station.FloorLevel);
        }

        /// <summary>
        /// gets the floorLevel of the station, where the station can be found on this instance of the elevator
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        public byte GetLevelOf(ElevatorStation station)
        {
            // Throws KeyNotFoundException for a station never registered; GoTo(player, station)
            // inherits this.
            return stations[station];
        }
        /// <summary>
        /// gets the station inside this elevator instance on the given floor, null if none was found on that floor
        /// </summary>
        /// <param name="floorLevel"></param>
        /// <returns></returns>
        public ElevatorStation GetStation(byte floorLevel)
        {
            // Linear scan; null when no station sits on that level.
            foreach (KeyValuePair<ElevatorStation,byte> pair in stations)
                if (pair.Value == floorLevel)
                    return pair.Key;
            return null;
        }

        /// <summary>
        /// goes to the given floor without any checks
        /// </summary>
        /// <param name="player"></param>
        /// <param name="floorLevel"></param>
        public void GoTo(Player player, byte floorLevel)
        {
            // The level is not checked against registered stations.
            player.FloorLevel = floorLevel;
        }
        /// <summary>
        /// goes to the given station without any checks, using the level of the station in this elevator
        /// </summary>
        /// <param name="player"></param>
        /// <param name="station"></param>
        public void GoTo(Player player, ElevatorStation station)
        {
            player.FloorLevel = GetLevelOf(station);
        }

        /// <summary>
        /// Lazy: the station lookup throws only when enumeration starts. Players' avatars are
        /// filtered by this station's level across all stations, then the station's own employees
        /// are yielded without a level check.
        /// </summary>
        public IEnumerable<Guy> IterateThroughAllGuys(ElevatorStation station)
        {
            int level = stations[station];
            foreach (Station s in Game.Instance.Stations)
                foreach (Player p in s.Players)
                    if (p.FloorLevel == level && p.Avatar != null)
                        yield return p.Avatar;
            foreach (Worker w in station.Employees)
                yield return w;
        }
    }
}
