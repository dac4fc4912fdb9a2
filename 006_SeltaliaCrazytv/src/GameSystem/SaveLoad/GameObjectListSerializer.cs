/*
 * Saves and loads GameObjectList<T> as XML. The static lookup maps any closed GameObjectList<> to
 * the open generic serializer type. The serializer first lets the NetworkVar base write or read
 * the owning object, then gives the reference XML method a chance to handle the list, and only
 * when that returns false writes the contents into named child nodes: B for the underlying network
 * list, N name, P parent id, EA and ER the added and removed handlers. The data methods are public
 * static so the inventory serializer can reuse them.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Serialization;
using Seltalia.Serialization.Serializers;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public static class GameObjectListSerializer
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize.IsGenericType && toSerialize.GetGenericTypeDefinition() == typeof(GameObjectList<>))
            {
                return typeof(GameObjectListSerializer<>);
            }

            return null;
        }
    }

    public class GameObjectListSerializer<T> : NetworkVarBaseSerializer<GameObjectList<T>> where T : GameObject
    {
        public override void SerializeCompleteXml(GameObjectList<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            base.SerializeCompleteXml(obj, rootNode, context);
            if (SerializeRefXml(obj, rootNode, context))
            {
                return;
            }

            SerializeData(obj, rootNode, context);
        }

        public override void DeserializeXml(ref GameObjectList<T> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            base.DeserializeXml(ref inoutValue, rootNode, context);
            // A missing list is created as non-networked before the reference step, so the later
            // steps have an instance to fill.
            if (inoutValue == null)
            {
                inoutValue = GameObjectList<T>.CreateNonNetworked();
            }
            if (DeserializeRefXml(ref inoutValue, rootNode, context))
            {
                return;
            }

            DeserializeData(ref inoutValue, rootNode, context);
        }

        public static void SerializeData(GameObjectList<T> obj, XmlEditorNode rootNode, SerializationContext context)
        {
            // These child node names form the saved layout; DeserializeData looks up the same
            // names, so renaming one side stops files written with the old name from loading.
            NetworkListSerializer<T>.SerializeData(obj, rootNode.AppendChildNode(new XmlEditorNode("B")), context);
            Factory<string>.Get().SerializeCompleteXml(obj.Name, rootNode.AppendChildNode(new XmlEditorNode("N")), context);
            Factory<int>.Get().SerializeCompleteXml(obj.ParentId, rootNode.AppendChildNode(new XmlEditorNode("P")), context);
            Factory<EventHandler<GameObjectEventArgs>>.Get().SerializeCompleteXml(obj.gameObjectAdded, rootNode.AppendChildNode(new XmlEditorNode("EA")), context);
            Factory<EventHandler<GameObjectEventArgs>>.Get().SerializeCompleteXml(obj.gameObjectRemoved, rootNode.AppendChildNode(new XmlEditorNode("ER")), context);
        }

        public static void DeserializeData(ref GameObjectList<T> inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A NetworkList<T> local is needed because a ref argument must match the callee's
            // parameter type exactly.
            NetworkList<T> list = inoutValue;
            NetworkListSerializer<T>.DeserializeData(ref list, rootNode.GetFirstChildNamed("B"), context);
            inoutValue.Name = Factory<string>.Get().DeserializeXml(rootNode.GetFirstChildNamed("N"), context);
            inoutValue.ParentId = Factory<int>.Get().DeserializeXml(rootNode.GetFirstChildNamed("P"), context);
            Factory<EventHandler<GameObjectEventArgs>>.Get().DeserializeXml(ref inoutValue.gameObjectAdded, rootNode.GetFirstChildNamed("EA"), context);
            Factory<EventHandler<GameObjectEventArgs>>.Get().DeserializeXml(ref inoutValue.gameObjectRemoved, rootNode.GetFirstChildNamed("ER"), context);
        }
    }
}
