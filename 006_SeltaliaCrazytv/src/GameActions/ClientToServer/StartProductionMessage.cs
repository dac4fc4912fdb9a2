/*
 * Client-to-server request to start a production in a room. The message carries a mode byte, the
 * room's object id and a reference id whose meaning depends on the mode: a genre enum value for
 * new concepts, a telecast or concept object id, or int.MinValue for news. Each constructor fixes
 * or checks the mode for its argument types. Handle switches on the mode, casts the room to the
 * matching room type and starts the corresponding production. Modes that consume a concept or
 * telecast first remove it from the avatar's inventory and throw if it is not there.
 */
using System;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    [Serializable]
    public class StartProductionMessage : Message
    {
        public const byte ID = 30;

        /// <summary>
        /// Private, because only the genre constructors below set these modes. Modes 3 to 7 are
        /// public so callers can pass them to the constructors that take a mode.
        /// </summary>
        private const byte MODE_NEW_CONCEPT_MOVIE = 0;
        private const byte MODE_NEW_CONCEPT_SERIES = 1;
        private const byte MODE_NEW_CONCEPT_SHOW = 2;
        public const byte MODE_CONCEPT_SERIAL_TELECAST = 3;
        public const byte MODE_CONCEPT_IMPROVE_OLD = 4;
        public const byte MODE_STUDIO = 5;
        public const byte MODE_NEWS = 6;
        public const byte MODE_POST_PRODUCTION = 7;
        protected byte mode;
        protected int roomId;
        protected int referenceId;

        public override byte MessageType
        {
            get { return StartProductionMessage.ID; }
        }

        public StartProductionMessage() : base()
        {
        }

        public StartProductionMessage(WritersRoom room, GenreMovie genre) : base()
        {
            mode = StartProductionMessage.MODE_NEW_CONCEPT_MOVIE;
            this.roomId = room.ObjectId;
            // The genre enum is stored as its integer value and cast back to the same enum type in
            // Handle.
            this.referenceId = (int)genre;
        }

        public StartProductionMessage(WritersRoom room, GenreSeries genre) : base()
        {
            mode = StartProductionMessage.MODE_NEW_CONCEPT_SERIES;
            this.roomId = room.ObjectId;
            this.referenceId = (int) genre;
        }

        public StartProductionMessage(WritersRoom room, GenreShow genre) : base()
        {
            mode = StartProductionMessage.MODE_NEW_CONCEPT_SHOW;
            this.roomId = room.ObjectId;
            this.referenceId = (int)genre;
        }

        public StartProductionMessage(ProductionRoom room, Telecast telecast, byte mode) : base()
        {
            // Only MODE_CONCEPT_SERIAL_TELECAST and MODE_POST_PRODUCTION pass this check; any
            // other mode throws.
            if (mode != MODE_CONCEPT_SERIAL_TELECAST && mode != MODE_POST_PRODUCTION || (mode == MODE_NEWS && !(telecast is News)))
            {
                throw new ApplicationException("mode doesn't fit to parameters");
            }
            this.mode = mode;
            this.roomId = room.ObjectId;
            this.referenceId = telecast.ObjectId;
        }

        public StartProductionMessage(ProductionRoom room, Concept concept, byte mode) : base()
        {
            // Accepts only MODE_CONCEPT_IMPROVE_OLD and MODE_STUDIO; any other mode throws.
            if (mode != MODE_CONCEPT_IMPROVE_OLD && mode != MODE_STUDIO)
            {
                throw new ApplicationException("mode doesn't fit to parameters");
            }
            this.mode = mode;
            this.roomId = room.ObjectId;
            this.referenceId = concept.ObjectId;
        }

        public StartProductionMessage(ProductionRoom room, byte mode) : base()
        {
            if (mode != MODE_NEWS)
            {
                throw new ApplicationException("mode doesn't fit to parameters");
            }
            this.mode = mode;
            this.roomId = room.ObjectId;
            // News needs no reference object, and the news branch of Handle does not read this
            // value.
            this.referenceId = int.MinValue;
        }

        public override void Handle(Game gameState, Player player)
        {
            // Exceptions from these casts or from the branches below are not caught here and reach
            // the caller.
            ProductionRoom room = (ProductionRoom)gameState.GetObject(roomId);
            bool startedConceptionProduction = false;
            switch (mode)
            {
                case MODE_NEW_CONCEPT_MOVIE:
                    ((WritersRoom)room).StartNewProduction(new ConceptionProduction((GenreMovie)this.referenceId, (WritersRoom)room));
                    startedConceptionProduction = true;
                    break;
                case MODE_NEW_CONCEPT_SERIES:
                    ((WritersRoom)room).StartNewProduction(new ConceptionProduction((GenreSeries)this.referenceId, (WritersRoom)room));
                    startedConceptionProduction = true;
                    break;
                case MODE_NEW_CONCEPT_SHOW:
                    ((WritersRoom)room).StartNewProduction(new ConceptionProduction((GenreShow)this.referenceId, (WritersRoom)room));
                    startedConceptionProduction = true;
                    break;
                // Unlike the other telecast and concept modes, this one looks the telecast up but
                // does not take it out of the inventory.
                case MODE_CONCEPT_SERIAL_TELECAST:
                    ((WritersRoom)room).StartNewProduction(new ConceptionProduction((Telecast)gameState.GetObject(this.referenceId), (WritersRoom)room));
                    break;
                case MODE_CONCEPT_IMPROVE_OLD:
                    Concept c = (Concept)gameState.GetObject(this.referenceId);
                    // The concept is removed from the inventory first. If it is not there, the
                    // exception below is thrown and nothing is started.
                    bool success = player.Avatar.Inventory.RemoveGameObject(c);
                    if (success)
                    {
                        ((WritersRoom)room).StartNewProduction(new ConceptionProduction(c, (WritersRoom)room));
                    }
                    else
                    {
                        throw new ApplicationException("Concept not found");
                    }
                    break;
                case MODE_NEWS:
                    // The news item is stamped with the current game work day, hour and minute.
                    News news = new News(gameState.Time.WorkDay, gameState.Time.Hour, gameState.Time.Minute);

                    NewsProduction production = new NewsProduction(news, (NewsRoom)room);
                    ((NewsRoom)room).StartNewProduction(production);
                    break;
                case MODE_STUDIO:
                    Concept concept = (Concept)gameState.GetObject(this.referenceId);
                    bool found = player.Avatar.Inventory.RemoveGameObject(concept);
                    if (found)
                    {
                        StudioProduction studioProduction = new StudioProduction(concept, (StudioRoom)room);
                        ((StudioRoom)room).StartNewProduction(studioProduction);

                        // Reaches into the client's current popup. When a studio popup is open, it
                        // is handed the new production so concept dragging can be enabled.
                        var productionPopup = ClientMain.ModeGame.CurrentPopup as MadGui.StudioPopup;
                        if (productionPopup != null)
                        {
                            productionPopup.EnableConceptDrag(studioProduction);
                        }
                    }
                    else
                    {
                        throw new ApplicationException("Concept not found");
                    }
                    break;
                case MODE_POST_PRODUCTION:
                    // Post-production takes the telecast out of the inventory before starting; a
                    // missing telecast throws and nothing is started.
                    Telecast tc = (Telecast)gameState.GetObject(this.referenceId);
                    bool tcFound = player.Avatar.Inventory.RemoveGameObject(tc);
                    if (tcFound)
                    {
                        ((PostProductionRoom)room).StartNewProduction(new PostProduction(tc, (PostProductionRoom)room));
                    }
                    else
                    {
                        throw new ApplicationException("Telecast not found");
                    }
                    break;
                default:
                    // Any mode byte outside 0 to 7 ends up here.
                    throw new ApplicationException("The given mode is not supported");
            }
        }
    }
}
