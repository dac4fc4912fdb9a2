/*
 * Wraps a PathObject so it can travel as a networked class. Complete and update writes both send a
 * byte flag (1 for no path, 0 otherwise), then the path data, then the base class fields.
 * Deserialization reads them back in that order and builds a new PathObject from the stream.
 */
using System;
using System.IO;
using Seltalia.Pathfinding;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameState.Objects;
using Mogre;

namespace Seltalia.Crazytv.GameState.Pathfinding
{
    [Serializable]
    public class NetworkedPathObject : GameSystem.Network.NetworkedClass
    {
        /// <summary>
        /// Replaced as a whole on each deserialization, because every update carries the whole
        /// path.
        /// </summary>
        private Seltalia.Pathfinding.PathObject path;

        public PathObject Path
        {
            get
            {
                return path;
            }
        }

        public NetworkedPathObject()
        {
        }

        public NetworkedPathObject(PathObject path)
        {
            this.path = path;
        }

        protected override void NetClass_SerializeComplete(BinaryWriter outStream)
        {
            byte outIsNull = (byte)(path == null ? 1 : 0);
            Factory<byte>.Get().SerializeComplete(outIsNull, outStream);
            if (path != null)
            {
                path.Serialize(outStream);
            }
            base.NetClass_SerializeComplete(outStream);
        }

        protected override void NetClass_SerializeUpdate(BinaryWriter outStream)
        {
            byte outIsNull = (byte)(path == null ? 1 : 0);
            Factory<byte>.Get().SerializeComplete(outIsNull, outStream);
            if (path != null)
            {
                path.Serialize(outStream);
            }
            base.NetClass_SerializeUpdate(outStream);
        }

        /// <summary>
        /// Any flag value other than 1 is read as a path being present.
        /// </summary>
        protected override void NetClass_Deserialize(BinaryReader inStream)
        {
            byte isNull = GameSystem.Network.Serializers.Factory<byte>.Get().Deserialize(inStream);
            if (isNull == 1)
            {
                path = null;
            }
            else
            {
                path = new PathObject(inStream);
            }
            base.NetClass_Deserialize(inStream);
        }
    }
}
