/*
 * Picks and caches one serializer per type. Each closed Factory<T> has its own static fields, so
 * the chain of checks in Get runs only on the first call for a given T, and every later call
 * returns the cached instance. The order of the checks decides which serializer wins:
 * self-serializing types come first, then game objects, networked classes, enums, fixed primitive
 * and engine types, tuples and pairs, arrays, lists, queues and dictionaries, then a struct or
 * class fallback, and finally GenericSerializer.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Util;
using Seltalia.Util.Collections;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.GameSystem.Network.Serializers
{
	public static class Factory<T>
	{
		/// <summary>
		/// Set only during the first resolution for this T.
		/// </summary>
		private static Type typeofT;
		
		private static ISerializer<T> serializer;
		
		/// <summary>
		/// Gets a serializer for the specified type. Do not implement the serializer interface,
        /// because its not looked up once a serializer was resolved once. Additionally the 
		/// <see cref="Factory{T}"/> should *only* be used by the result of the <see cref="Descriptor{T}"/> class.</summary>
		/// <returns>A <see cref="ISerializer{T}"/>.</returns>
		public static ISerializer<T> Get()
		{
			// Once a serializer is stored, the rest of this method is skipped for this T.
			if(serializer == null)
			{
				// This is the same type as typeof(T).
				typeofT = typeof(Factory<T>).GetGenericArguments()[0];
				
				// Checked first, so a type implementing this interface uses its own serialization
				// even if it also matches a later branch.
				if(typeofT.GetInterface(typeof(ISelfSerializing<T>).Name) != null)
				{
					Type tmp = typeof(SelfSerializer<>);
					tmp = tmp.MakeGenericType(new[] {typeofT});
					// The generic serializer is closed over T at run time, then its public
					// parameterless constructor is invoked and the result is cast back to
					// ISerializer<T>.
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if(typeofT == typeof(GameObject) || typeofT.IsSubclassOf(typeof(GameObject)))
				{
					Type tmp = typeof(GameObjectSerializer<>);
					tmp = tmp.MakeGenericType(new[] {typeofT});
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if(typeofT.IsSubclassOf(typeof(NetworkedClass)))
				{
					Type tmp = typeof(NetworkedClassSerializer<>);
					tmp = tmp.MakeGenericType(new[] {typeofT});
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if (typeofT.IsEnum)
				{
					// serializer for enumeration types
					serializer = (ISerializer<T>) (object) new EnumSerializer<T>();
				}
				else if (typeofT == typeof(int))
				{
					// The cast goes through object because IntSerializer cannot be shown to be an
					// ISerializer<T> for an open T; the runtime cast succeeds because this branch
					// runs only when T is int.
					serializer = (ISerializer<T>) (object) new IntSerializer();
				}
				else if (typeofT == typeof(uint))
				{
					serializer = (ISerializer<T>) (object) new UIntSerializer();
				}
				else if (typeofT == typeof(float))
				{
					serializer = (ISerializer<T>) (object) new FloatSerializer();
				}
				else if (typeofT == typeof(long))
				{
					serializer = (ISerializer<T>) (object) new LongSerializer();
				}
				else if (typeofT == typeof(ulong))
				{
					serializer = (ISerializer<T>) (object) new ULongSerializer();
				}
				else if (typeofT == typeof(System.Drawing.PointF))
				{
					serializer = (ISerializer<T>) (object) new PointFSerializer();
				}
				else if (typeofT == typeof(System.Drawing.Point))
				{
					serializer = (ISerializer<T>) (object) new PointSerializer();
				}
				else if (typeofT == typeof(short))
				{
					serializer = (ISerializer<T>) (object) new ShortSerializer();
				}
				else if (typeofT == typeof(byte))
				{
					serializer = (ISerializer<T>) (object) new ByteSerializer();
				}
				else if (typeofT == typeof(sbyte))
				{
					serializer = (ISerializer<T>) (object) new SByteSerializer();
				}
				else if (typeofT == typeof(string))
				{
					serializer = (ISerializer<T>) (object) new StringSerializer();
				}
                else if (typeofT == typeof(bool))
				{
					serializer = (ISerializer<T>) (object) new BoolSerializer();
				}
                else if (typeofT == typeof(int?))
                {
                    // Nullable<int> is a non-primitive value type, so it is handled here before it
                    // could reach the struct fallback further down.
                    serializer = (ISerializer<T>)(object) new NullableIntSerializer();
                }
                else if (typeofT == typeof(Vector2))
				{
					serializer = (ISerializer<T>) (object) new Vector2Serializer();
				}
				else if (typeofT == typeof(Vector3))
				{
					serializer = (ISerializer<T>) (object) new Vector3Serializer();
				}
				else if (typeofT == typeof(Quaternion))
				{
					serializer = (ISerializer<T>) (object) new QuaternionSerializer();
				}
				else if (typeofT == typeof(Radian))
				{
					serializer = (ISerializer<T>) (object) new RadianSerializer();
				}
				else if (typeofT == typeof(Degree))
				{
					serializer = (ISerializer<T>) (object) new DegreeSerializer();
				}
				else if(typeofT == typeof(ColourValue))
				{
					serializer = (ISerializer<T>)(object)new ColourSerializer();
				}
				else if (typeofT == typeof(System.Drawing.Rectangle))
				{
					serializer = (ISerializer<T>)(object)new IntRectangleSerializer();
				}
				else if (typeofT == typeof(PackedBytes32))
				{
					serializer = (ISerializer<T>)(object)new PackedBytes32Serializer();
				}
				else if (typeofT == typeof(PackedBytes64))
				{
					serializer = (ISerializer<T>)(object)new PackedBytes64Serializer();
				}
				else if (typeofT.IsGenericType && typeofT.GetGenericTypeDefinition() == typeof(Tuple<>))
				{
					Type tmp = typeof(TupleSerializer<>);
					// The tuple's own type arguments are forwarded, for example Tuple<int> becomes
					// TupleSerializer<int>.
					tmp = tmp.MakeGenericType(typeofT.GetGenericArguments());
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if (typeofT.IsGenericType && typeofT.GetGenericTypeDefinition() == typeof(Tuple<,>))
				{
					Type tmp = typeof(TupleSerializer<,>);
					tmp = tmp.MakeGenericType(typeofT.GetGenericArguments());
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if (typeofT.IsGenericType && typeofT.GetGenericTypeDefinition() == typeof(Tuple<,,>))
				{
					Type tmp = typeof(TupleSerializer<,,>);
					tmp = tmp.MakeGenericType(typeofT.GetGenericArguments());
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if (typeofT.IsGenericType && typeofT.GetGenericTypeDefinition() == typeof(Pair<,>))
				{
					Type tmp = typeof(PairSerializer<,>);
					tmp = tmp.MakeGenericType(typeofT.GetGenericArguments());
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if (typeofT.IsArray && typeofT.GetArrayRank() == 1)
				{	
					Type tmp = typeof(ArraySerializer<>);
					// Closed over the element type, for example int[] becomes
					// ArraySerializer<int>.
					tmp = tmp.MakeGenericType(typeofT.GetElementType());
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if (typeofT.IsGenericType && typeofT.GetGenericTypeDefinition() == 
				         typeof(List<>))
				{
					Type tmp = typeof(ListSerializer<>);
					tmp = tmp.MakeGenericType(typeofT.GetGenericArguments());
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
                else if (typeofT.IsGenericType && typeofT.GetGenericTypeDefinition() ==
                         typeof(Queue<>))
                {
                    Type tmp = typeof(QueueSerializer<>);
                    tmp = tmp.MakeGenericType(typeofT.GetGenericArguments());
                    serializer = (ISerializer<T>)tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
                }
				else if (typeofT.IsGenericType && typeofT.GetGenericTypeDefinition() == 
				         typeof(Dictionary<,>))
				{
					Type tmp = typeof(DictionarySerializer<,>);
					tmp = tmp.MakeGenericType(typeofT.GetGenericArguments());
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if (typeofT.IsValueType && !typeofT.IsPrimitive)
				{
					Type tmp = typeof(GenericStructSerializer<>);
					tmp = tmp.MakeGenericType(new[] {typeofT});
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else if (typeofT.IsClass && typeofT != typeof(object) && typeofT.GetConstructor(new Type[0]) != null)
				{
					Type tmp = typeof(GenericClassSerializer<>);
					tmp = tmp.MakeGenericType(new[] {typeofT});
					serializer = (ISerializer<T>) tmp.GetConstructor(new Type[0]).Invoke(new object[0]);
				}
				else
				{
					// Logged once per type, because the result is cached afterwards.
					Logging.Warn("Fallback GenericSerializer used for type " + typeofT.Name);
                    serializer = new GenericSerializer<T>();
                }
			}
			
			return serializer;
		}
	}
}
