/*
 * Registers the game's custom save/load serializers with the serialization Registry by passing it
 * a type-lookup function from each serializer class. A static flag makes later calls return at
 * once. DispatcherSerializer is one of these lookups: it maps only the Dispatcher type to itself,
 * and it writes and reads a dispatcher only through the base class's reference XML methods.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Serialization;
using Seltalia.Serialization.Engine;
using Seltalia.Serialization.Serializers;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public static class CustomSerializers
    {
        /// <summary>
        /// Set only after all nine registrations, so an exception partway through leaves it false
        /// and a later call repeats the registrations.
        /// </summary>
        private static bool wasDone;

        public static void RegisterCustomSerializers()
        {
            if (wasDone)
            {
                return;
            }

            // Each registered function receives a type and returns the serializer type for it, or
            // null when it does not handle that type.
            Registry.RegisterSerializer(NetworkVarSerializer.GetSerializerType);
            Registry.RegisterSerializer(NetworkListSerializer.GetSerializerType);
            Registry.RegisterSerializer(NetworkDictionarySerializer.GetSerializerType);
            Registry.RegisterSerializer(NetworkPairSerializer.GetSerializerType);
            Registry.RegisterSerializer(DispatcherSerializer.GetSerializerType);
            Registry.RegisterSerializer(GameObjectListSerializer.GetSerializerType);
            Registry.RegisterSerializer(InventorySerializer.GetSerializerType);
            Registry.RegisterSerializer(NetworkNestedDictionarySerializer.GetSerializerType);
            Registry.RegisterSerializer(NetworkNestedDictionaryDataSerializer.GetSerializerType);
           
            wasDone = true;
        }
    }

    public class DispatcherSerializer : BaseSerializer<Dispatcher>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof (Dispatcher))
            {
                return typeof (DispatcherSerializer);
            }

            return null;
        }

        public override void SerializeCompleteXml(Dispatcher obj, XmlEditorNode rootNode, SerializationContext context)
        {
            SerializeRefXml(obj, rootNode, context);
        }

        public override void DeserializeXml(ref Dispatcher inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            DeserializeRefXml( ref inoutValue, rootNode, context);
        }
    }
}
