/*
 * Saves and loads an Inventory as XML on top of the game object list format. After the NetworkVar
 * base has handled the owning object and the reference step has returned false, the list part is
 * written under B through GameObjectListSerializer<GameObject>. The private owner and capacity
 * NetworkVar fields, reached by reflection, go under O and C. Loading mirrors this and creates a
 * default networked inventory when none is supplied.
 */
using System;
using System.Reflection;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Serialization;
using Seltalia.Serialization.Serializers;
using Seltalia.Util.Xml;

namespace Seltalia.Crazytv.GameSystem.SaveLoad
{
    public class InventorySerializer : NetworkVarBaseSerializer<Inventory>
    {
        public static Type GetSerializerType(Type toSerialize)
        {
            if (toSerialize == typeof(Inventory))
            {
                return typeof(InventorySerializer);
            }

            return null;
        }

        public override void SerializeCompleteXml(Inventory obj, XmlEditorNode rootNode, SerializationContext context)
        {
            base.SerializeCompleteXml(obj, rootNode, context);
            if (SerializeRefXml(obj, rootNode, context))
            {
                return;
            }

           SerializeData(obj, rootNode, context);
        }

        public override void DeserializeXml(ref Inventory inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            base.DeserializeXml(ref inoutValue, rootNode, context);
            if (inoutValue == null)
            {
                // Only a null target gets a fresh default inventory; otherwise the caller's
                // instance is filled in place.
                inoutValue = Inventory._CreateDefaultNetworked(0);
            }
            if (DeserializeRefXml(ref inoutValue, rootNode, context))
            {
                return;
            }

            DeserializeData(ref inoutValue, rootNode, context);
        }

        public static void SerializeData(Inventory obj, XmlEditorNode rootNode, SerializationContext context)
        {
            GameObjectListSerializer<GameObject>.SerializeData(obj, rootNode.AppendChildNode(new XmlEditorNode("B")), context);
            // Fields are looked up by name on each call; renaming owner or capacity in Inventory
            // makes GetField return null and the next GetValue throw.
            FieldInfo owner = typeof(Inventory).GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo capacity = typeof(Inventory).GetField("capacity", BindingFlags.Instance | BindingFlags.NonPublic);
            Factory<NetworkVar<Player>>.Get().SerializeCompleteXml((NetworkVar<Player>)owner.GetValue(obj),rootNode.AppendChildNode(new XmlEditorNode("O")), context);
            Factory<NetworkVar<int>>.Get().SerializeCompleteXml((NetworkVar<int>)capacity.GetValue(obj),rootNode.AppendChildNode(new XmlEditorNode("C")), context);
        }

        public static void DeserializeData(ref Inventory inoutValue, XmlEditorNode rootNode, SerializationContext context)
        {
            // A GameObjectList<GameObject> local lets the inventory be passed by ref, which needs
            // an exact type match.
            GameObjectList<GameObject> gol = inoutValue;
            GameObjectListSerializer<GameObject>.DeserializeData(ref gol, rootNode.GetFirstChildNamed("B"), context);
            FieldInfo owner = typeof(Inventory).GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo capacity = typeof(Inventory).GetField("capacity", BindingFlags.Instance | BindingFlags.NonPublic);
            // The existing NetworkVar instances are taken from the inventory and handed to the
            // deserializers by ref to be filled.
            NetworkVar<Player> ownerVal = (NetworkVar<Player>)owner.GetValue(inoutValue);
            NetworkVar<int> capacityVal = (NetworkVar<int>)capacity.GetValue(inoutValue);
            Factory<NetworkVar<Player>>.Get().DeserializeXml(ref ownerVal, rootNode.GetFirstChildNamed("O"), context);
            Factory<NetworkVar<int>>.Get().DeserializeXml(ref capacityVal, rootNode.GetFirstChildNamed("C"), context);
        }
    }
}
