/*
 * Binds a worker to, or unbinds one from, a numbered scene slot of a studio room on the client.
 * The bind flag picks the call in Handle, and unbinding uses only the slot, so Handle ignores the
 * worker when bind is false. The four fields are written after the base data in the order studio,
 * worker, slot, bind and are read back in that order.
 */
using System.IO;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Serializers = Seltalia.Crazytv.GameSystem.Network.Serializers;

namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    public class BindStudioWorkerMessage : MessageBody
    {
        /// <summary>
        /// Declared as int but returned through the byte MessageType property; the constant 14 fits
        /// in a byte, so the implicit conversion is allowed.
        /// </summary>
        private const int ID = 14;

		[Network(isNetworked=false)]
        private StudioRoom studio;
        
		[Network(isNetworked=false)]
        private Worker worker;
        
		[Network(isNetworked=false)]
        private int slot;
        
		[Network(isNetworked=false)]
        private bool bind;

        public override byte MessageType
        {
            get { return ID; }
        }

        public BindStudioWorkerMessage()
        {
        }

        public BindStudioWorkerMessage(StudioRoom studio, Worker worker, int slot, bool bind)
        {
            this.studio = studio;
            this.worker = worker;
            this.slot = slot;
            this.bind = bind;
        }

        public override void Handle(GameObject receiver)
        {
            // For example, slot 2 with bind true calls BindWorkerToScene(worker, 2), and the same
            // slot with bind false calls UnbindWorkerFromScene(2).
            if (bind)
            {
                studio.BindWorkerToScene(worker, slot);
            }
            else
            {
                studio.UnbindWorkerFromScene(slot);
            }
        }


        public override void Serialize(BinaryWriter outStream)
        {
            base.Serialize(outStream);
			Serializers.Factory<StudioRoom>.Get().SerializeComplete(studio, outStream);
			Serializers.Factory<Worker>.Get().SerializeComplete(worker, outStream);
			Serializers.Factory<int>.Get().SerializeComplete(slot, outStream);
			Serializers.Factory<bool>.Get().SerializeComplete(bind, outStream);
        }

        public override void Deserialize(BinaryReader inStream)
        {
            base.Deserialize(inStream);
			studio = Serializers.Factory<StudioRoom>.Get().Deserialize(inStream);
			worker = Serializers.Factory<Worker>.Get().Deserialize(inStream);
			slot = Serializers.Factory<int>.Get().Deserialize(inStream);
			bind = Serializers.Factory<bool>.Get().Deserialize(inStream);
        }

    }
}
