/*
 * Defines two binary serialization contracts: one where a type writes and reads itself, and one
 * where a separate serializer handles values of T.
 */
namespace Seltalia.Crazytv.GameSystem.Network.Serializers {
  using System.IO;

  public interface ISelfSerializing<T> {

    void Serialize(BinaryWriter outStream);

    void Deserialize(BinaryReader inStream);
  }

  public interface ISerializer<T> {

    void SerializeUpdate(T obj, BinaryWriter outStream);

    void SerializeComplete(T obj, BinaryWriter outStream);

    /// <summary>
    /// Takes the target by ref, so it can update or replace the caller's value.
    /// </summary>
    void Deserialize(ref T obj, BinaryReader inStream);

    T Deserialize(BinaryReader inStream);
  }
}
