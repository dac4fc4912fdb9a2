/*
 * Assigns a FilmInfo chosen on the client to a telecast on the server, which finds the telecast by
 * its object id.
 */
using System;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using static Seltalia.MudTV.AseParser.Film;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class SetTelecastFilmletMessage : Message
    {
        public const byte ID = 28;

        protected int telecastId;
        protected FilmInfo filmInfo;

        public override byte MessageType
        {
            get { return SetTelecastFilmletMessage.ID; }
        }

        public SetTelecastFilmletMessage()
        {
        }

        public SetTelecastFilmletMessage(Telecast telecast, FilmInfo filmInfo)
        {
            this.telecastId = telecast.ObjectId;
            // The FilmInfo is stored whole in the message; only the telecast is referred to by id.
            this.filmInfo = filmInfo;
        }

        public override void Handle(Game gameState, Player player)
        {
            Telecast telecast = gameState.GetObject(telecastId) as Telecast;
            telecast.FilmInfo = filmInfo;
        }
    }
}
