/*
 * Keeps a named list of Telecast objects under a parent id, with networking. It builds on
 * GameObjectList, so every add and remove pushes a network change event and raises the added or
 * removed events. Instances come from the CreateNonNetworked factories or from
 * _CreateDefaultNetworked, which only stamps the network property index. Initialize then sets the
 * list name to "ArchiveTelecasts" and stores the parent id.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameSystem.Network;
using Miyagi.Controls;
using Seltalia.Serialization;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// A group of telecasts that can be access by players for replay
    /// </summary>
    [Serializable]
    public class ArchiveTelecasts : GameObjectList<Telecast>
    {
        protected readonly NetworkVar<int> Capacity;
        protected readonly NetworkVar<int> Duration;

        protected ArchiveTelecasts() { }
        public static new ArchiveTelecasts CreateNonNetworked() { return new ArchiveTelecasts(); }
        /// <summary>
        /// Creates and initializes in one step, giving the list its fixed name and the given parent
        /// id.
        /// </summary>
        public static ArchiveTelecasts CreateNonNetworked(TechTree techTree, int parentId) { ArchiveTelecasts retval = new ArchiveTelecasts(); retval.Initialize(techTree, parentId); return retval; }
        public void Initialize(int parentId)
        {
            Initialize("ArchiveTelecasts", parentId);
        }
        public void Initialize(TechTree techTree, int parentId)
        {
            Initialize("ArchiveTelecasts", parentId);
        }

        private void OnTechTreeChanged()
        {
        }
        public override void Add(Telecast item)
        {
            base.Add(item);
        }
        public override void Insert(int index, Telecast item)
        {
            base.Insert(index, item);
        }
        public override bool Remove(Telecast item)
        {
            return base.Remove(item);
        }

        public static new ArchiveTelecasts _CreateDefaultNetworked(byte propertyIdx)
        {
            var result = new ArchiveTelecasts();
            result.networkId = propertyIdx;
            return result;
        }

        /// <summary>
        /// This hides the base check rather than overriding it, so the base result of true applies
        /// when called through a GameObjectList reference. Here any item that is not a Telecast is
        /// refused, and rejectionMotiveKey stays empty in both outcomes.
        /// </summary>
        public new bool IsAllowed(GameObject item, out string rejectionMotiveKey)
        {
            rejectionMotiveKey = string.Empty;
            if (!(item is Telecast))
                return false;
            return true;
        }

        /// <summary>
        /// This is also hidden with new: through this type it yields null, and through a base
        /// reference the base getter runs instead.
        /// </summary>
        public new Form OwnerControl
        {
            get { return null; }
        }
    }
}
