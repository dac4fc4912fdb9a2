/*
 * Static hub for per-tick callbacks. Callers register Actions for day end, day start, minute,
 * slot, frame, simulation and render ticks. Each registration goes to the client or server list
 * depending on the calling thread, and is also recorded per GameObject so that all of an object's
 * callbacks can be dropped when it is disposed. An Updater instance subscribes itself to a Time
 * object; each tick override runs the base handler and then the matching chain in the active list.
 */
using System;
using System.Collections.Generic;
using Seltalia.Util.Threading;

namespace Seltalia.Crazytv.GameState.LocalUpdater
{
    [Serializable]
    public class Updater : GameObject
    {
        /// <summary>
        /// Two separate lists keep client-thread and server-thread registrations apart, so neither
        /// side fires the other's callbacks.
        /// </summary>
        [NonSerialized]
        static EventList clientEvents;
        [NonSerialized]
        static EventList serverEvents;
        /// <summary>
        /// Maps each GameObject to the Actions registered for it, so NotifyGameObjectDispose can
        /// remove them. A single map is shared by both the client and server lists.
        /// </summary>
        [NonSerialized]
        static Dictionary<GameObject, List<Action>> gameObjectRegister;

        /// <summary>
        /// The lists must exist before ClearAll runs, because it calls Clear on both and then
        /// creates the register.
        /// </summary>
        static Updater()
        {
            clientEvents = new EventList();
            serverEvents = new EventList();
            ClearAll();
        }

        /// <summary>
        /// Chosen anew on every call, so adding, removing and firing all act on whichever side the
        /// calling thread belongs to.
        /// </summary>
        static EventList GetActiveList()
        {
            if (ThreadManager.IsClient)
                return clientEvents;
            else
                return serverEvents;
        }

        /// <summary>
        /// Removes the Action from all seven chains, since the caller need not say which tick it
        /// was added to. Removing from a chain that lacks the Action leaves that chain unchanged.
        /// Only the calling thread's list is touched.
        /// </summary>
        public static void RemoveCall(object obj, Action call)
        {
            EventList list = GetActiveList();
            list.currentDayEnding -= call;
            list.nextDayBeginning -= call;
            list.nextMinute -= call;
            list.nextSlot -= call;
            list.nextFrame -= call;
            list.simulationUpdate -= call;
            list.renderUpdate -= call;
            if (obj is GameObject)
                UnregisterGameObjectCall((GameObject)obj, call);
        }

        public static void AddCurrentDayEnding(object obj, Action call)
        {
            GetActiveList().currentDayEnding += call;
            if (obj is GameObject)
                RegisterGameObjectCall((GameObject)obj, call);
        }

        public static void AddNextDayBegin(object obj, Action call)
        {
            GetActiveList().nextDayBeginning += call;
            if (obj is GameObject)
                RegisterGameObjectCall((GameObject)obj, call);
        }

        public static void AddNextMinute(object obj, Action call)
        {
            GetActiveList().nextMinute += call;
            if (obj is GameObject)
                RegisterGameObjectCall((GameObject)obj, call);
        }

        public static void AddNextSlot(object obj, Action call)
        {
            GetActiveList().nextSlot += call;
            if (obj is GameObject)
                RegisterGameObjectCall((GameObject)obj, call);
        }

        public static void AddNextFrame(object obj, Action call)
        {
            GetActiveList().nextFrame += call;
            if (obj is GameObject)
                RegisterGameObjectCall((GameObject)obj, call);
        }

        public static void AddSimulationUpdate(object obj, Action call)
        {
            GetActiveList().simulationUpdate += call;
            if (obj is GameObject)
                RegisterGameObjectCall((GameObject)obj, call);
        }

        /// <summary>
        /// Unlike the other Add methods, this one takes a GameObject and always records the call in
        /// the register.
        /// </summary>
        public static void AddRenderUpdate(GameObject obj, Action call)
        {
            GetActiveList().renderUpdate += call;
            RegisterGameObjectCall(obj, call);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry, so an Action registered twice for the
        /// same object remains listed once.
        /// </summary>
        static void UnregisterGameObjectCall(GameObject obj, Action call)
        {
            List<Action> list;
            if (!gameObjectRegister.TryGetValue(obj, out list))
                return;
            list.Remove(call);
        }

        static void RegisterGameObjectCall(GameObject obj, Action call)
        {
            List<Action> list;
            if (!gameObjectRegister.TryGetValue(obj, out list))
            {
                list = new List<Action>();
                gameObjectRegister.Add(obj, list);
            }
            list.Add(call);
        }

        /// <summary>
        /// Removes entries from the end of the list. Each RemoveCall takes that entry out, so the
        /// loop ends once the list is empty, after which the key itself is dropped.
        /// </summary>
        public static void NotifyGameObjectDispose(GameObject obj)
        {
            List<Action> list;
            if (gameObjectRegister.TryGetValue(obj, out list))
                while (list.Count > 0)
                    RemoveCall(obj, list[list.Count - 1]);
            gameObjectRegister.Remove(obj);
        }

        /// <summary>
        /// Clears only the calling side's list. The shared register is replaced only when running
        /// on the server thread.
        /// </summary>
        public static void ClearLocal()
        {
            GetActiveList().Clear();

            if (ThreadManager.IsServer)
                gameObjectRegister = new Dictionary<GameObject, List<Action>>();
        }

        public static void ClearAll()
        {
            clientEvents.Clear();
            serverEvents.Clear();
            gameObjectRegister = new Dictionary<GameObject, List<Action>>();
        }

        public Updater(int objectId)
            : base(objectId)
        {

        }

        /// <summary>
        /// Subscribes this instance to the Time object's eight updaters so that the overrides below
        /// are called on each tick.
        /// </summary>
        public Updater(Time time)
        {
            time.UpdaterCurrentDayEnding.Add(this, true, true);
            time.UpdaterNextDayBegin.Add(this, true, true);
            time.UpdaterNextMinute.Add(this, true, true);
            time.UpdaterNextHour.Add(this, true, true);
            time.UpdaterNextSlot.Add(this, true, true);
            time.UpdaterLogicFrame.Add(this, true, true);
            time.UpdaterRenderFrame.Add(this, true, true);
            time.UpdaterSimulation.Add(this, true, true);
        }

        /// <summary>
        /// Each tick override runs the base handler first, then the active list's chain. A null
        /// chain means nothing is registered for that tick.
        /// </summary>
        public override void On_CurrentDayEnding()
        {
            EventList list = GetActiveList();
            base.On_CurrentDayEnding();

            if (list.currentDayEnding != null)
                list.currentDayEnding();
        }
        public override void On_NextFrame()
        {
            EventList list = GetActiveList();
            base.On_NextFrame();

            if (list.nextFrame != null)
                list.nextFrame();
        }
        public override void On_NextDayBeginning()
        {
            EventList list = GetActiveList();
            base.On_NextDayBeginning();

            if (list.nextDayBeginning != null)
                list.nextDayBeginning();
        }
        public override void On_NextMinute()
        {
            EventList list = GetActiveList();
            base.On_NextMinute();

            if (list.nextMinute != null)
                list.nextMinute();
        }
        public override void On_NextSlot()
        {
            EventList list = GetActiveList();
            base.On_NextSlot();

            if (list.nextSlot != null)
                list.nextSlot();
        }

        public override void On_SimulationUpdate()
        {
            EventList list = GetActiveList();
            base.On_SimulationUpdate();

            if (list.simulationUpdate != null)
                list.simulationUpdate();
        }

        public override void On_RenderUpdate()
        {
            EventList list = GetActiveList();
            base.On_RenderUpdate();

            if (list.renderUpdate != null)
                list.renderUpdate();
        }

        /// <summary>
        /// One multicast Action per tick kind; Clear drops every subscriber at once.
        /// </summary>
        class EventList
        {
            public Action currentDayEnding;
            public Action nextDayBeginning;
            public Action nextMinute;
            public Action nextSlot;
            public Action nextFrame;
            public Action simulationUpdate;
            public Action renderUpdate;

            public void Clear()
            {
                currentDayEnding = null;
                nextDayBeginning = null;
                nextMinute = null;
                nextSlot = null;
                nextFrame = null;
                simulationUpdate = null;
                renderUpdate = null;
            }
        }
    }
}
