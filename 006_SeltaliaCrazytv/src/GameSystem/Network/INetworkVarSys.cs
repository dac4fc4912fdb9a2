namespace Seltalia.Crazytv.GameSystem.Network {
  using System.IO;
  using System.Collections.Generic;

  /// <summary>
  /// Contract for a networked object: a complete snapshot, an incremental update and reading either
  /// back, plus dirty marking that can travel up to the owner and down to children.
  /// </summary>
  public interface INetworkVarSys {
    bool _HasInnerNetworkedObjects { get; }
    List<NetworkedClass> _GetInnerNetworkedObjects();

    /// <summary>
    /// A single byte, so at most 256 distinct ids.
    /// </summary>
    byte _NetworkId { get; set; }
    bool _NeedsUpdate { get; }
    bool _WasUpdated { get; }
    void _NotifyDirty(bool notifyParent, bool notifyChildren);
    void _SetOwningObject(INetworkVarSys owningObject);
    void _SerializeComplete(BinaryWriter outStream);
    void _SerializeUpdate(BinaryWriter outStream);
    void _Deserialize(BinaryReader inStream);
  }
}
namespace Seltalia.Crazytv.GameSystem.Network.Serializers {
  using System.IO;

  public interface ISelfSerializing<T> {

    void Serialize(BinaryWriter outStream);

    void Deserialize(BinaryReader inStream);
  }

  /// <summary>
  /// One form refills an existing instance by ref, the other builds a new one from the stream.
  /// </summary>
  public interface ISerializer<T> {

    void SerializeUpdate(T obj, BinaryWriter outStream);

    void SerializeComplete(T obj, BinaryWriter outStream);

    void Deserialize(ref T obj, BinaryReader inStream);

    T Deserialize(BinaryReader inStream);
  }
}
