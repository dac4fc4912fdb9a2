/*
 * Round-trips object graphs through the game's serialization factories, in XML and in binary form,
 * and checks what comes back. RoundTrip creates one save context and one load context with
 * reference awareness switched on and writes the value through Factory<T>. For XML it also goes
 * through a gzip file on disk before reading the GameState node back. The fixture types cover
 * cycles, shared references, enums with negative and gapped values, structs holding Mogre vectors,
 * a delegate, a field left to the generic serializer and a post-deserialization hook. Two further
 * types check an XML-only custom serializer and that a formatter payload of the wrong type yields
 * no object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mogre;
using Seltalia.Serialization;
using Seltalia.Serialization.Serializers;
using Seltalia.Util.Xml;
using Xunit;

namespace Seltalia.Tests.Serialization
{
    /// <summary>
    /// Movies is negative and the values have gaps, so the assertions show that the enum's numeric
    /// value itself comes back.
    /// </summary>
    public enum Channel { Movies = -3, News = 1, Sports = 5 }

    public class Person
    {
        public string Name;
        public int Age;
        /// <summary>
        /// Lets two Persons point at each other, forming a cycle that the reference-aware contexts
        /// must restore as shared instances.
        /// </summary>
        public Person Friend;
        /// <summary>
        /// Counted by Greet. The round-trip test calls the restored delegate and expects the
        /// restored owner's count to be 1, which shows the delegate is bound to the restored
        /// object.
        /// </summary>
        public int Greeted;
        public void Greet() { Greeted++; }
    }

    /// <summary>
    /// Stored in Station.Anything, an object-typed field, so the serializer has to record the
    /// runtime type to rebuild a Boss with both its own field and its inherited ones.
    /// </summary>
    public class Boss : Person { public double Salary; }

    /// <summary>
    /// A value type that nests an enum and a Vector3. It is compared whole with Assert.Equal after
    /// the round trip.
    /// </summary>
    public struct Slot { public int Hour; public Channel Channel; public Vector3 Pos; }

    public class Station : ISerializationEvents
    {
        public Person Owner, Manager, Nobody;
        public List<Person> Staff;
        public Dictionary<string, int> Ratings;
        public Channel Channel;
        public Vector3 Position;
        public Quaternion Orientation;
        public Slot Slot;
        public double Budget; // double has no serializer of its own: GenericSerializer takes it
        public Tuple<string, int> Top;
        public object Anything;
        public Action OnChanged;
        /// <summary>
        /// NonSerialized keeps this counter out of the saved data, so after loading it counts only
        /// OnPostDeserialization calls. The test expects exactly 1.
        /// </summary>
        [NonSerialized] public int Loaded;
        public void OnPreSerialization(SerializationContext context) { }
        public void OnPostSerialization(SerializationContext context) { }
        public void OnPreDeserialization(SerializationContext context) { }
        public void OnPostDeserialization(SerializationContext context) { Loaded++; }
    }

    // Saved by reference only, like the game's DispatcherSerializer: overrides the XML pair only.
    public class Token { public int Value = 7; }

    /// <summary>
    /// Overrides only the XML pair, writing and reading a reference. The binary methods are left as
    /// BaseSerializer has them, and the test expects a binary round trip of a Token to throw
    /// NotSupportedException.
    /// </summary>
    public class TokenSerializer : BaseSerializer<Token>
    {
        /// <summary>
        /// Lookup hook for Registry: it answers TokenSerializer for Token and null for every other
        /// type.
        /// </summary>
        public static Type GetSerializerType(Type t) { return t == typeof(Token) ? typeof(TokenSerializer) : null; }
        public override void SerializeCompleteXml(Token obj, XmlEditorNode rootNode, SerializationContext context) { SerializeRefXml(obj, rootNode, context); }
        public override void DeserializeXml(ref Token inoutValue, XmlEditorNode rootNode, SerializationContext context) { DeserializeRefXml(ref inoutValue, rootNode, context); }
    }

    // Not one of the game's types: each copy that a formatter builds counts in Built.
    [Serializable]
    public class Stranger
    {
        /// <summary>
        /// Static, so copies built inside the formatter are counted too. It is incremented by the
        /// OnDeserialized callback, which runs once the formatter has finished building an
        /// instance.
        /// </summary>
        public static int Built;
        [System.Runtime.Serialization.OnDeserialized] private void Counted(System.Runtime.Serialization.StreamingContext context) { Built++; }

        // A Stranger in the binary formatter's bytes.
        public static byte[] Formatted()
        {
            var payload = new MemoryStream();
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(payload, new Stranger());
            return payload.ToArray();
        }

        // As the formatter fallback serializers write a value: its length, then the formatter's bytes.
        public static MemoryStream Framed()
        {
            // An Int32 length prefix from BinaryWriter, then the payload bytes. The position is
            // reset to 0 so a reader starts at the prefix.
            byte[] payload = Formatted();
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(payload.Length);
            writer.Write(payload);
            stream.Position = 0;
            return stream;
        }
    }

    public class SerializationTests
    {
        // As SaveGameManager.SaveXml/LoadXml: one context with references on, gzip file in between.
        static T RoundTrip<T>(T value, string form)
        {
            // Separate save and load contexts, both with reference awareness on, so an object
            // reached twice is written once and resolved back to one instance.
            SerializationContext save = new SerializationContext("Save"), load = new SerializationContext("Load");
            save.ReferenceAwareness.Activate();
            load.ReferenceAwareness.Activate();
            if (form == "binary")
            {
                // The binary form stays in memory. Rewinding before Deserialize is needed, or the
                // reader would start at the end of the stream.
                MemoryStream stream = new MemoryStream();
                Factory<T>.Get().SerializeComplete(value, new BinaryWriter(stream), save);
                stream.Position = 0;
                return Factory<T>.Get().Deserialize(new BinaryReader(stream), load);
            }
            XmlEditor editor = new XmlEditor();
            XmlEditorNode root = editor.AppendChildNode(new XmlEditorNode("SaveData", null));
            Factory<T>.Get().SerializeCompleteXml(value, root.AppendChildNode(new XmlEditorNode("GameState", null)), save);
            // A GUID name keeps runs from colliding, and the file is deleted as soon as it has
            // been read back.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml.107.gzip");
            editor.SaveToFile(path, true);
            XmlEditor loaded = new XmlEditor();
            loaded.LoadFromFile(path);
            File.Delete(path);
            // Reads from the GameState child, the same place under SaveData where the writer put
            // it.
            return Factory<T>.Get().DeserializeXml(loaded.RootNode.GetFirstChildNamed("GameState"), load);
        }

        [Theory, InlineData("xml"), InlineData("binary")]
        public void ObjectGraphRoundTripsWithSharedReferences(string form)
        {
            Person owner = new Person { Name = "Ann", Age = 40 };
            Person writer = new Person { Name = "Bob", Age = 30, Friend = owner };
            owner.Friend = writer;
            Station s = new Station
            {
                Owner = owner, Manager = owner, Staff = new List<Person> { owner, writer },
                Ratings = new Dictionary<string, int> { { "news", 3 }, { "sports", -2 } },
                Channel = Channel.Movies, Position = new Vector3(1.5f, -2f, 3.25f),
                Orientation = new Quaternion(0.5f, 0.5f, -0.5f, 0.5f),
                Slot = new Slot { Hour = 20, Channel = Channel.Sports, Pos = new Vector3(4, 5, 6) },
                Budget = 1234.5, Anything = new Boss { Name = "Cy", Salary = 99.5, Friend = writer },
                Top = Tuple.Create("news", 3),
            };
            s.OnChanged = owner.Greet;

            Station r = RoundTrip(s, form);

            // Owner and Manager were one object, so identity must come back and not just equal
            // values. Staff[1] and Owner also point at each other through Friend.
            Assert.Same(r.Owner, r.Manager);
            Assert.Same(r.Owner, r.Staff[0]);
            Assert.Same(r.Staff[1], r.Owner.Friend);
            Assert.Same(r.Owner, r.Staff[1].Friend);
            Assert.Equal(new[] { "Ann", "Bob" }, r.Staff.ConvertAll(p => p.Name));
            Assert.Equal(new[] { 40, 30 }, r.Staff.ConvertAll(p => p.Age));
            Assert.Equal(s.Ratings, r.Ratings);
            Assert.Equal(Channel.Movies, r.Channel);
            Assert.Equal(s.Position, r.Position);
            Assert.Equal(s.Orientation, r.Orientation);
            Assert.Equal(s.Slot, r.Slot);
            Assert.Equal(1234.5, r.Budget);
            Assert.Equal(Tuple.Create("news", 3), r.Top);
            Assert.Null(r.Nobody);
            Boss boss = Assert.IsType<Boss>(r.Anything);
            Assert.Equal(99.5, boss.Salary);
            Assert.Equal("Cy", boss.Name);
            Assert.Same(r.Staff[1], boss.Friend);
            // Loaded counts OnPostDeserialization calls on the restored station, so 1 means the
            // hook ran exactly once for it.
            Assert.Equal(1, r.Loaded);
            // Invoking the restored delegate must greet the restored owner, not a separate copy of
            // it.
            r.OnChanged();
            Assert.Equal(1, r.Owner.Greeted);
        }

        [Theory, InlineData("xml"), InlineData("binary")]
        public void NullReferencesStayNull(string form)
        {
            Station r = RoundTrip(new Station(), form);
            Assert.Null(r.Owner);
            Assert.Null(r.Staff);
            Assert.Null(r.Ratings);
            Assert.Null(r.Anything);
            Assert.Null(r.Top);
            Assert.Null(r.OnChanged);
            // A null root value round-trips to null as well.
            Assert.Null(RoundTrip<Station>(null, form));
        }

        // double goes through the binary formatter; a value of another type in its place is not built.
        [Fact]
        public void FormatterValueOfAnotherTypeIsNotBuilt()
        {
            // Snapshot of the static counter taken before the two attempts.
            int built = Stranger.Built;
            // Binary path: a length-prefixed formatter payload that holds a Stranger where a
            // double is expected must throw.
            Assert.ThrowsAny<Exception>(() => Factory<double>.Get().Deserialize(new BinaryReader(Stranger.Framed()), new SerializationContext("Load")));
            XmlEditorNode node = new XmlEditorNode("Budget", null);
            // XML path: the same formatter bytes, Base64-encoded, in an attribute named V on the
            // node.
            node.AppendAttribute(new XmlEditorAttribute("V", Convert.ToBase64String(Stranger.Formatted())));
            Assert.ThrowsAny<Exception>(() => Factory<double>.Get().DeserializeXml(node, new SerializationContext("Load")));
            // An unchanged count shows that no Stranger finished deserializing in either path.
            Assert.Equal(built, Stranger.Built);
        }

        [Fact]
        public void XmlOnlyCustomSerializerKeepsSharingAndRefusesBinary()
        {
            // Registers the hook so that Factory resolves Token to TokenSerializer.
            Registry.RegisterSerializer(TokenSerializer.GetSerializerType);
            Token t = new Token();
            // The list holds the same Token twice and then a null. The restored list must keep the
            // first two entries as one instance and the null as null.
            List<Token> r = RoundTrip(new List<Token> { t, t, null }, "xml");
            Assert.NotNull(r[0]);
            Assert.Same(r[0], r[1]);
            Assert.Null(r[2]);
            // Token has no binary override, so the binary branch of RoundTrip throws.
            Assert.Throws<NotSupportedException>(() => RoundTrip(t, "binary"));
        }
    }
}
