/*
 * Base class for a purchasable sabotage effect. The protected constructor copies level, price and
 * texts from the owner's tech tree, and subclasses add their own defuse time and effect duration.
 * In multiplayer, TriggerSabotage binds the sabotage to a target room and its station, sends
 * SabotageTriggeredMessage to every player and registers with the simulation updater; in
 * singleplayer, TriggerSabotageInSingleplayer binds it to a station only. Each simulation update
 * counts EffectDurationRemaining down and advances any running defuse. Finished then detaches it,
 * sends SabotageFinishedMessage and disposes it, and clients react through the *MessageReceived
 * methods.
 */
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.MadGui;
using Seltalia.Util;
using Seltalia.Util.LogSystem;
using System;
using System.Collections.Generic;
using Math = System.Math;
using Random = Seltalia.Util.Random;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Most state sits in NetworkVar fields that the properties read and write through Set. The
    /// objectId constructor serves instances created from an existing id, while the tech-tree
    /// constructor builds a fresh sabotage.
    /// </summary>
    [Serializable]
    public abstract class Sabotage : GameObject
    {
        #region Variables

        /// <summary>
        /// Passed to Condition_Sabotage to tell a defuse by a player apart from an effect that ran
        /// out, which uses DEFUSED_ON_TIME_OUT.
        /// </summary>
        private const byte DEFUSED_ON_PURPOSE = 33;
        private const byte DEFUSED_ON_TIME_OUT = 32;
        private const string DEFUSE_SUCCESS_SOUND = "sabotage_defuse_success";

        protected readonly NetworkVar<string> logoMaterial;
        protected readonly NetworkVar<byte> level;
        protected readonly NetworkVar<int> price;
        protected readonly NetworkVar<int> defuseTimeInMinutes;

        protected readonly NetworkVar<string> name;
        protected readonly NetworkVar<string> title;
        protected readonly NetworkVar<string> description;

        protected readonly NetworkVar<float> productionTimeMultiplicator;
        protected readonly NetworkVar<int> productionEmployeeAttributeModifier;
        protected readonly NetworkVar<int> effectDuration;
        protected readonly NetworkVar<int> effectDurationRemaining;
        protected readonly NetworkVar<string> particleTrigger;
        /// <summary>
        /// Returned by the trigger methods. The tech-tree constructor sets it to true and no method
        /// here changes it, so a successful trigger reports the sabotage as used up.
        /// </summary>
        protected readonly NetworkVar<bool> useOnlyOnce;

        protected readonly NetworkVar<Station> station;
        protected readonly NetworkVar<Room> room;
        protected readonly NetworkVar<TechTree> techTree;
        protected readonly NetworkVar<TechData.TechType> techType;
        /// <summary>
        /// The player who triggered the sabotage; game events at the end of the sabotage are raised
        /// for this player's station.
        /// </summary>
        protected readonly NetworkVar<Player> triggeredPlayer;
        /// <summary>
        /// Only one defuser at a time; StartDefuse ignores other players while this is set.
        /// </summary>
        protected readonly NetworkVar<Player> defusingPlayer;
        /// <summary>
        /// Defuse progress, grown by DefusingSpeed on each update, compared with
        /// DefuseTimeInMinutes and reset to 0 by StopDefuse.
        /// </summary>
        protected readonly NetworkVar<float> defusingTimeElapsed;
        protected readonly NetworkVar<float> defusingSpeed;
        /// <summary>
        /// Not a NetworkVar. Set by CallTriggerGameEvent or by singleplayer overrides, and passed
        /// into the end-of-sabotage game events.
        /// </summary>
        protected TechData.Modifier sabotageType;
        #endregion

        #region Properties

        public string LogoMaterial { get { return logoMaterial; } set { logoMaterial.Set(value); } }
        public byte Level { get { return level; } set { level.Set(value); } }
        public int Price { get { return price; } set { price.Set(value); } }
        public int DefuseTimeInMinutes { get { return defuseTimeInMinutes; } set { defuseTimeInMinutes.Set(value); } }

        public string Name { get { return name; } set { name.Set(value); } }
        public string Title { get { return title; } set { title.Set(value); } }
        public string Description { get { return description; } private set { description.Set(value); } }

        public float ProductionTimeMultiplicator { get { return productionTimeMultiplicator; } set { productionTimeMultiplicator.Set(value); } }
        public int ProductionEmployeeAttributeModifier { get { return productionEmployeeAttributeModifier; } set { productionEmployeeAttributeModifier.Set(value); } }
        public int EffectDuration { get { return effectDuration; } set { effectDuration.Set(value); } }
        public int EffectDurationRemaining { get { return effectDurationRemaining; } set { effectDurationRemaining.Set(value); } }
        public string ParticleTrigger { get { return particleTrigger; } set { particleTrigger.Set(value); } }

        public Station Station { get { return station; } }
        public Room Room { get { return room; } }
        public Player TriggeredPlayer { get { return triggeredPlayer; } }
        public Player DefusingPlayer { get { return defusingPlayer; } private set { defusingPlayer.Set(value); } }
        public float DefusingTimeElapsed { get { return defusingTimeElapsed; } private set { defusingTimeElapsed.Set(value); } }
        public float DefusingSpeed { get { return defusingSpeed; } set { defusingSpeed.Set(value); } }

        #endregion Properties

        public Sabotage(int objectId)
            : base(objectId)
        { }

        /// <summary>
        /// Requires techType to exist in techTree. Level, texts and icon come from that tech, while
        /// defuse time and effect duration are left to the subclass constructor.
        /// </summary>
        protected Sabotage(TechTree techTree, TechData.TechType techType)
        {
            this.techTree.Set(techTree);
            this.techType.Set(techType);

            Tech tech = techTree.getTech(techType);

            Level = tech.Level;

            TechData.Modifier priceModifier;
            switch (techType)
            {
                case TechData.TechType.broken_elevator: priceModifier = TechData.Modifier.sabotage_broken_elevator_cost;
                    break;
                case TechData.TechType.caliper: priceModifier = TechData.Modifier.sabotage_caliper_cost;
                    break;
                case TechData.TechType.financial_crisis: priceModifier = TechData.Modifier.sabotage_financial_crisis_cost;
                    break;
                case TechData.TechType.fire_alarm: priceModifier = TechData.Modifier.sabotage_firealarm_cost;
                    break;
                case TechData.TechType.heavy_metal_radio: priceModifier = TechData.Modifier.sabotage_heavy_metal_radio_cost;
                    break;
                case TechData.TechType.jamming_transmitter: priceModifier = TechData.Modifier.sabotage_jamming_transmitter_cost;
                    break;
                case TechData.TechType.spying: priceModifier = TechData.Modifier.sabotage_spying_tool_cost;
                    break;
                // Any tech type without its own case is priced with the heavy metal radio cost
                // modifier.
                default: priceModifier = TechData.Modifier.sabotage_heavy_metal_radio_cost;
                    break;
            }

            // The tech tree yields a float that is rounded to the nearest integer price, for
            // example 149.6 becomes 150.
            Price = (int)Math.Round(techTree.modifyValue(priceModifier));
            Name = tech.Name;
            Title = tech.Title;
            Description = tech.Description;
            LogoMaterial = tech.IconMaterial;
            // Subclasses with a visual effect replace this with their own trigger name.
            ParticleTrigger = "none";

            useOnlyOnce.Set(true);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Game.Instance.Time.UpdaterSimulation.Contains(this))
            {
                //thats only neccessary when the sabotage is instantiated only for the client, so that it does not get simulated and disposed in the clients simulation
                Game.Instance.Time.UpdaterSimulation.Remove(this);
            }
            base.Dispose(isDisposing);
        }

        public abstract Sabotage Clone();

        /// <summary>
        /// Charges the sabotage price to the buying player's station, tagged with the Sabotage
        /// reason.
        /// </summary>
        public void BuyUnit(Player player)
        {
            player.Station.DecreaseMoney(Price, MoneyDecreaseReason.Sabotage);
        }

        /// <summary>
        /// is called on the server and on all clients
        /// </summary>
        /// <returns>true if the sabotage must be removed from its base after the call</returns>
        public virtual bool TriggerSabotage(Player player, Room room)
        {
            // Restarts the countdown from the full duration, so subclasses that change
            // EffectDuration must do it before calling this.
            EffectDurationRemaining = EffectDuration;

            triggeredPlayer.Set(player);
            this.room.Set(room);
            // Station is read from the room just stored, so the room must be set first. If
            // ElevatorStation is not a Station, the field becomes null and Defused plays its sound
            // for every station.
            station.Set(Room.ElevatorStation as Station);

            room.AddSabotage(this);

            // Every player of every station gets the trigger message, not only the owner of the
            // target room.
            foreach (Station station in Game.Instance.Stations)
            {
                foreach (Player _player in station.Players)
                {
                    Game.Instance.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(_player.ObjectId, new SabotageTriggeredMessage(this)));
                }
            }

            //simulate the sabotage on the server
            Game.Instance.Time.UpdaterSimulation.Add(this);

            // From here the updater drives the countdown, starting with the next simulation
            // update.
            return useOnlyOnce;
        }

        /// <summary>
        /// No room is stored and no message is sent, so Room stays null and Finished removes the
        /// sabotage only from station.ActiveSabotages.
        /// </summary>
        public virtual bool TriggerSabotageInSingleplayer(Player player, Station station)
        {
            this.station.Set(station);
            EffectDurationRemaining = EffectDuration;

            triggeredPlayer.Set(player);
            station.ActiveSabotages.Add(this);
            Game.Instance.Time.UpdaterSimulation.Add(this);

            return useOnlyOnce;
        }

        public virtual void SabotageTriggeredMessageReceived()
        {
            if (Room != null)
                Room.OnSabotageTriggered(this);
        }

        public virtual void SabotageFinishedMessageReceived()
        {
            if (Room != null)
                Room.OnSabotageFinished(this);
        }

        public void StartDefuse(Player player)
        {
            // First come, first served: a second player's request is dropped until StopDefuse
            // clears the defuser.
            if (DefusingPlayer != null) //other player is already defusing
                return;
            DefusingPlayer = player;
            // One unit of progress per simulation update; the public DefusingSpeed setter can
            // change this rate.
            DefusingSpeed = 1.0f;
        }

        public void StopDefuse()
        {
            // Progress is discarded rather than paused, so a returning player starts again from 0.
            defusingPlayer.Set((Player)null);
            DefusingTimeElapsed = 0;
            defusingSpeed.Set(0);
        }

        /// <summary>
        /// Ends the effect early, then raises a game event for the triggering player's station with
        /// DEFUSED_ON_PURPOSE and plays the success sound.
        /// </summary>
        public virtual void Defused()
        {
            Finished();
            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(TriggeredPlayer.Station, new Condition_Sabotage(Room, DEFUSED_ON_PURPOSE, sabotageType)));
            // Station is null when the sabotage was never bound to one, for example when
            // ElevatorStation was not a Station; the sound then goes to every station.
            if (Station == null)
            {
                foreach (Station station in Game.Instance.Stations)
                {
                  AudioManager.PlayEffect(DEFUSE_SUCCESS_SOUND, station);
                }
            }
            else
            {
                AudioManager.PlayEffect(DEFUSE_SUCCESS_SOUND, Station);
            }
        }

        /// <summary>
        /// Detaches the sabotage from its room and station where either is set, announces the end
        /// to every player, and disposes the object last.
        /// </summary>
        public virtual void Finished()
        {
            if (Room != null)
                Room.RemoveSabotage(this);
            if (Station != null)
                Station.ActiveSabotages.Remove(this);

            //on server machine only
            //it removes itself after the sabotage effect is over
            foreach (Station station in Game.Instance.Stations)
            {
                foreach (Player player in station.Players)
                {
                    Game.Instance.ServerToClientMessageDispatcher.Dispatch(new MessageHeader(player.ObjectId, new SabotageFinishedMessage(this)));
                }
            }
            Dispose();
        }

        /// <summary>
        /// Runs once per simulation update while registered; both the effect countdown and the
        /// defuse progress advance here.
        /// </summary>
        public override void On_SimulationUpdate()
        {
            // Pre-decrement: with EffectDurationRemaining at 3, the sabotage ends on the third
            // update (3, 2, 1, 0).
            if (--EffectDurationRemaining <= 0)
            {
                Finished();
                // Fired after Finished with DEFUSED_ON_TIME_OUT, so listeners learn the sabotage
                // ran its full course.
                GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(TriggeredPlayer.Station, new Condition_Sabotage(Room, DEFUSED_ON_TIME_OUT, sabotageType)));
            }
            if (DefusingPlayer != null)
            {
                // The defuse is cancelled once the defuser's current room no longer has this
                // sabotage as its active one.
                if (DefusingPlayer.Avatar.GetCurrentRoom().ActiveSabotage != this) //if the defusing player leaves the room
                {
                    StopDefuse();
                }
                else
                {
                    DefusingTimeElapsed += DefusingSpeed;
                    // Strictly greater: with DefuseTimeInMinutes at 30 and speed 1, elapsed
                    // reaches 31 and the sabotage is defused on the 31st update in the room.
                    if (DefusingTimeElapsed > DefuseTimeInMinutes)
                    {
                        Defused();
                    }
                }
            }
            base.On_SimulationUpdate();
        }

        /// <summary>
        /// is called only in TriggerSabotage on the server
        /// </summary>
        protected void CallTriggerGameEvent(Room room, TechData.Modifier sabotageType)
        {
            // The event station comes from the room parameter, while the condition gets the Room
            // property, which holds whatever room has been stored on this sabotage so far.
            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(room.ElevatorStation as Station, new Condition_Sabotage(Room, sabotageType)));
            // Kept for the defuse and time-out events raised later.
            this.sabotageType = sabotageType;
        }
    }
}
