using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameSystem.Network
{
    /// <summary>
    /// Handles the Type <-> Byte Relation.
    /// The Relation can be initialized with an given assembly or can be given directly
    /// </summary>
    public static class NetworkTypeIdentification
    {
        /// <summary>
        /// The array index is the type id. idTypeRelation is its inverse and is rebuilt whenever
        /// the array is replaced.
        /// </summary>
        private static Type[] typeIdRelation;

        private static Dictionary<Type, short> idTypeRelation;

        public static short GetIdOfType(Type type)
        {
            // Throws KeyNotFoundException for an unlisted type. The out-of-range id below throws
            // IndexOutOfRangeException.
            return idTypeRelation[type];
        }

        public static Type GetTypeOfId(short id)
        {
            return typeIdRelation[id];
        }

        /// <summary>
        /// Save the current Byte->Type Table to the given stream
        /// </summary>
        /// <param name="outStream">The stream where he table should be written to</param>
        public static void StreamCurrentTable(BinaryWriter outStream)
        {
            // Format: an Int32 count, then assembly-qualified names in id order.
            // LoadTableFromStream reads exactly this, so ids match on both ends.
            outStream.Write(typeIdRelation.Length);
            foreach (Type type in typeIdRelation)
            {
                outStream.Write(type.AssemblyQualifiedName);
            }
        }

        /// <summary>
        /// Loads the Byte->Type Table from the given Stream
        /// </summary>
        /// <param name="inStream">The input stream where the table should be read from</param>
        public static void LoadTableFromStream(BinaryReader inStream)
        {
            int count = inStream.ReadInt32();
            Type[] types = new Type[count];
            for (int i = 0; i < count; i++)
            {
                // An unresolvable name throws before the table is assigned, so the previous table
                // stays in place.
                types[i] = Type.GetType(inStream.ReadString(), true);
            }
            typeIdRelation = types;
            BuildIdTypeRelation();
        }

        /// <summary>
        /// Initializes the Byte->Type Table from an given Assembly.
        /// <remarks>This Method only writes non-abstract classes which are derived from GameObject into to the table</remarks>
        /// </summary>
        /// <param name="assembly">The assembly which should be streamed into this table</param> 
        public static void InitializeFromAssembly(Assembly assembly)
        {
            Type gameObjType = typeof (GameObject);
            List<Type> types = new List<Type>();

            foreach (Type t in assembly.GetTypes())
            {
                if (t.IsSealed && t.IsNestedPrivate) continue;
                if (t.IsSubclassOf(gameObjType) && !t.IsAbstract)
                {
                    types.Add(t);
                }
            }

            // Sorting by full name makes ids independent of GetTypes order. Processes loading the
            // same assembly get the same ids.
            types.Sort((t1, t2) => t1.FullName.CompareTo(t2.FullName));

            typeIdRelation = types.ToArray();

            BuildIdTypeRelation();
        }

        /// <summary>
        /// Directly set the Byte->Type Table
        /// </summary>
        /// <param name="types">The Types Array which should be assigned to the table</param>
        public static void SetTableDirect(Type[] types)
        {
            // The array is copied, so later changes to the caller's array do not alter the table.
            typeIdRelation = new Type[types.Length];
            types.CopyTo(typeIdRelation, 0);
            BuildIdTypeRelation();
        }

        /// <summary>
        /// Rebuilds the inverted Table from the Byte->Type Table
        /// </summary>
        private static void BuildIdTypeRelation()
        {
            idTypeRelation = new Dictionary<Type, short>();

            // Ids are shorts, so the table fits at most 32767 types. A type listed twice makes Add
            // throw ArgumentException.
            for (short i = 0; i < typeIdRelation.Length; i++)
            {
                idTypeRelation.Add(typeIdRelation[i], i);
            }
        }
    }
}
