using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.IO;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameSystem.Network
{
    /// <summary>
    /// Wraps an Variable to become Network capable.
    /// <remarks>Common use for value types as well as non-value types</remarks>
    /// </summary>
    /// <typeparam name="T">The type which should be transfered onto the network</typeparam>
    [Serializable]
    public class NetworkVar<T> : NetworkVar, IDeserializationCallback
    {
        [NonSerialized]
        [Network(isNetworked = false)]
        private Action valueHasChanged;

        protected bool isNetworkedType;

        [NonSerialized]
        protected Type boundType;

        protected T boundObject;

        public event Action ValueHasChanged
        {
            add
            {
                valueHasChanged += value;
            }
            remove
            {
                valueHasChanged -= value;
            }
        }

        [NonSerialized]
        protected ISerializer<T> serializer;


        /// <summary>
        /// For field initializers; a networked class replaces the field with its numbered variable.
        /// </summary>
        public NetworkVar() : this(NETWORKVAR_LASTINDEX) { }

        protected NetworkVar(byte propertyIdx) : base(propertyIdx)
        {
            boundType = typeof(NetworkVar<T>).GetGenericArguments()[0];

            isNetworkedType = NetworkTypeHelpers.IsNonGameObjectNetworkedObject(boundType);

            if (isNetworkedType && !boundType.IsAbstract)
            {
                ConstructorInfo info = boundType.GetConstructor(new Type[0]);
                boundObject = (T)info.Invoke(null);
                SetInnerOwner();
            }
            else
            {
                this.boundObject = default(T);
			}

			serializer = Factory<T>.Get();
        }

        private void SetInnerOwner()
        {
            if (boundObject == null || !isNetworkedType) return; // no need for callback

            ((INetworkVarSys) boundObject)._SetOwningObject(this);
        }

        public override bool _HasInnerNetworkedObjects
        {
            get { return isNetworkedType && boundObject != null; }
        }

        public override List<NetworkedClass> _GetInnerNetworkedObjects()
        {
            List<NetworkedClass> able = new List<NetworkedClass>();
            able.Add(boundObject as NetworkedClass);
            return able;
        }        

        /// <summary>
        /// Creates an NetworkVar<![CDATA[<T>]]> with the specified propertyIdx
        /// <remarks>Used by TypeDescriptor to create Member Specific Instances</remarks>
        /// </summary>
        /// <param name="propertyIdx">Property Index</param>
        /// <returns>a new instance of NetworkVar</returns>
        public static NetworkVar<T> _CreateDefaultNetworked(byte propertyIdx)
        {
            return new NetworkVar<T>(propertyIdx);
        }

        /// <summary>
        /// Not the setter! Copies the specifed value to the wrapped storage.
        /// Triggers Dirty but wont Notify the GameUpdateStreamer for own updates!
        /// </summary>
        /// <param name="value">The value which should be copied</param>
        public void Set(T value)
        {
            this.boundObject = value;
            _NotifyDirty(true, false);
            _SetUpdatedDirect();

            if (isNetworkedType && boundObject != null)
            {
                SetInnerOwner();
                ((object) boundObject as NetworkVar)._NotifyDirty(false, true);
            }
            OnValueHasChanged();
        }

        /// <summary>
        /// Serializes the stored value complete
        /// </summary>
        /// <param name="outStream">The stream where he stored value sould be written to</param>
        public override void _SerializeComplete(BinaryWriter outStream)
        {
			serializer.SerializeComplete(this.boundObject, outStream);
        }

        /// <summary>
        /// Serializes the stored value quick (not all fields/properties are written again - only the specified ones)
        /// <remarks>The Wrapped Type should implement INetworkVar</remarks>
        /// </summary>
        /// <param name="outStream">The stream where he stored value should be written to</param>
        public override void _SerializeUpdate(BinaryWriter outStream)
        {
			serializer.SerializeUpdate(boundObject, outStream);
            needsUpdate = false;
        }

        /// <summary>
        /// Reads the previously written value from the stream and updated the internal wrapped value with it
        /// <remarks>The Wrapped Type should implement INetworkVar</remarks>
        /// </summary>
        /// <param name="inStream">The Stream where he value should be read from</param>
        public override void _Deserialize(BinaryReader inStream)
        {
			serializer.Deserialize(ref boundObject, inStream);

            base._Deserialize(inStream);
            OnValueHasChanged();
        }

        /// <summary>
        /// Implementation of IDeserializationCallback - Weired Mono Behaviour..
        /// </summary>
        /// <param name="sender">The sender object of the callback</param>
        public void OnDeserialization(object sender)
        {
			// Set the serializer on deserialization, because after deserialization,
			// the factory may return a new serializer because new connection candidates
			// where loaded from the game state.
			serializer = Factory<T>.Get();
        }

        /// <summary>
        /// Notifies every valueHasChanged Listeners in an asynchronous way
        /// using the synchronous message queue
        /// </summary>
		private void OnValueHasChanged()
		{
			if (valueHasChanged != null)
			{
				GameUpdateStreamer.ClientPostDeserializeEvents.Enqueue(valueHasChanged);
			}
		}

        public static implicit operator T(NetworkVar<T> me)
        {
            return me.boundObject;
        }

        public static bool operator ==(NetworkVar<T> one, T two)
        {
            if (one.boundObject == null)
                return two == null;

            return one.boundObject.Equals(two);
        }

        public static bool operator !=(NetworkVar<T> one, T two)
        {
            if (one.boundObject == null)
                return two != null;

            return !one.boundObject.Equals(two);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return boundObject != null ? boundObject.ToString() : string.Empty;
        }
    }
}
