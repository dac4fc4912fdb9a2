/*
 * A production room whose production is exposed as a ConceptionProduction. The public
 * StartNewProduction overloads check that no production is running and then dispatch a start
 * request built from a movie, series or show genre, an earlier telecast or a concept. The internal
 * overload sets the production directly and signals that it started.
 */
using System;
using System.Drawing;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.GameState.Objects;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.MadGui;

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class WritersRoom : ProductionRoom
    {
        /// <summary>
        /// Reads the base production by cast, which throws if a production of another type is set;
        /// the private setter writes the networked production field.
        /// </summary>
        public ConceptionProduction CurrentProduction { get { return (ConceptionProduction) Production; } private set { production.Set(value); } }

        public WritersRoom(int objectId) : base(objectId)
        {
        }

        /// <summary>
        /// Passes the room type name to the base room along with the station, position and
        /// orientation.
        /// </summary>
        public WritersRoom(Station station, Point position, Orientation orientation) : base(station, "writersroom", position, orientation)
        {
        }

        /// <summary>
        /// Assigns the production before calling NewProductionStarted, so it is already set when
        /// that runs; it throws while another production is current.
        /// </summary>
        internal void StartNewProduction(ConceptionProduction production)
        {
            if (CurrentProduction != null)
            {
                throw new Exception("the current production must be finished until a new production can be stated");
            }

            CurrentProduction = production;

            NewProductionStarted();
        }

        /// <summary>
        /// This overload leaves CurrentProduction unchanged and only dispatches the request.
        /// </summary>
        public void StartNewProduction(GenreMovie genre)
        {
            if (CurrentProduction != null)
            {
                throw new Exception("the current production must be finished until a new production can be stated");
            }

            Dispatcher.Dispatch(new StartProductionMessage(this, genre));
        }
        public void StartNewProduction(GenreSeries genre)
        {
            if (CurrentProduction != null)
            {
                throw new Exception("the current production must be finished until a new production can be stated");
            }

            Dispatcher.Dispatch(new StartProductionMessage(this,  genre));
        }
        public void StartNewProduction(GenreShow genre)
        {
            if (CurrentProduction != null)
            {
                throw new Exception("the current production must be finished until a new production can be stated");
            }

            Dispatcher.Dispatch(new StartProductionMessage(this, genre));
        }

        /// <summary>
        /// The telecast and concept overloads also pass a fixed byte argument, a different value
        /// for each, along with the room.
        /// </summary>
        public void StartNewProduction(Telecast previousTelecast)
        {
            if (CurrentProduction != null)
            {
                throw new Exception("the current production must be finished until a new production can be stated");
            }

            Dispatcher.Dispatch(new StartProductionMessage(this, previousTelecast, (byte) 3));
        }

        public void StartNewProduction(Concept concept)
        {
            if (CurrentProduction != null)
            {
                throw new Exception("the current production must be finished until a new production can be stated");
            }

            Dispatcher.Dispatch(new StartProductionMessage(this, concept, (byte) 4));
        }

        /// <summary>
        /// Selects the writers popup for this room.
        /// </summary>
        public override PopupType GetPopupType()
        {
            return PopupType.Writers;
        }
    }
}
