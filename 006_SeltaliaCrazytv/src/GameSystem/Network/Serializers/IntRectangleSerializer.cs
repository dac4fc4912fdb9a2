/*
 * Writes a System.Drawing rectangle as four ints in the order X, Y, Width, Height and reads them
 * back in that order into the rectangle passed by ref. Reordering either side swaps fields on the
 * other end.
 */
using System.Drawing;
using System.IO;
using Seltalia.Network;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
    public class IntRectangleSerializer : BaseSerializer<Rectangle>
    {
        public override void SerializeComplete(Rectangle obj, BinaryWriter outStream)
        {
            Factory<int>.Get().SerializeComplete(obj.X, outStream);
            Factory<int>.Get().SerializeComplete(obj.Y, outStream);
            Factory<int>.Get().SerializeComplete(obj.Width, outStream);
            Factory<int>.Get().SerializeComplete(obj.Height, outStream);
        }

        /// <summary>
        /// All four members are overwritten, so the caller's earlier contents do not affect the
        /// result.
        /// </summary>
        public override void Deserialize(ref Rectangle inoutValue, BinaryReader inStream)
        {
            inoutValue.X = Factory<int>.Get().Deserialize(inStream);
            inoutValue.Y = Factory<int>.Get().Deserialize(inStream);
            inoutValue.Width = Factory<int>.Get().Deserialize(inStream);
            inoutValue.Height = Factory<int>.Get().Deserialize(inStream);
        }
    }
}
