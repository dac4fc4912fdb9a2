using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.JobFramework.SceneData
{
    /// <summary>
    /// A scene point of one room: its data row, its place in the world (the room location plus
    /// the point's room-space location), the guy occupying it and the objects that stand there.
    /// Clients find the data again from the room type and the point name.
    /// </summary>
    [Serializable]
    public class ScenePoint : GameObject
    {
        protected readonly NetworkVar<string> roomTypeId;
        protected readonly NetworkVar<string> name;
        protected readonly NetworkVar<PositionAndOrientation> location;
        protected readonly NetworkVar<Guy> occupier;
        protected readonly NetworkList<AnimatedWorldObject> animatedObjects;

        private ScenePointData data;

        public ScenePoint(int objectId) : base(objectId) { }

        public ScenePoint(ScenePointData data, Room room)
        {
            this.data = data;
            roomTypeId.Set(room.RoomTypeId);
            name.Set(data.Name);
            // Room location plus the room-space location turned by the room's orientation.
            PositionAndOrientation roomLocation = room.Location, local = data.RoomLocation;
            location.Set(new PositionAndOrientation(roomLocation.Position + roomLocation.Orientation * local.Position, roomLocation.Yaw + local.Yaw));
            foreach (Tuple<string, string> meshAndMaterial in data.AttachedObjects)
            {
                AnimatedWorldObject awo = new AnimatedWorldObject(meshAndMaterial.Item1, meshAndMaterial.Item2);
                awo.Location = Location;
                animatedObjects.Add(awo);
            }
        }

        public ScenePointData Data
        {
            get
            {
                if (data == null)
                    data = SceneDataLoader.GetScenePointData(roomTypeId, name);
                return data;
            }
        }

        public string Name
        {
            get { return name; }
        }

        public PositionAndOrientation Location
        {
            get { return location; }
        }

        /// <summary>
        /// The data's final offset turned by the point's orientation, to be added to Location.
        /// </summary>
        public PositionAndOrientation OffsetOnFinalAbs
        {
            get
            {
                PositionAndOrientation offset = Data.OffsetOnFinalGuy;
                return new PositionAndOrientation(Location.Orientation * offset.Position, offset.Yaw);
            }
        }

        public Guy Occupier
        {
            get { return occupier; }
            set { occupier.Set(value); }
        }

        public IList<AnimatedWorldObject> AnimatedObjects
        {
            get { return animatedObjects; }
        }

        /// <summary>
        /// Shows or hides the point's objects, placing them at the point's current location.
        /// </summary>
        public bool Visible
        {
            set
            {
                foreach (AnimatedWorldObject awo in animatedObjects)
                {
                    if (value && !Game.Instance.IsClient)
                        awo.Location = Location;
                    awo.Visible = value;
                }
            }
        }

        public override void On_ServerDispose()
        {
            foreach (AnimatedWorldObject awo in animatedObjects.ToArray())
                awo.Dispose();
            animatedObjects.Clear();
            base.On_ServerDispose();
        }
    }
}
