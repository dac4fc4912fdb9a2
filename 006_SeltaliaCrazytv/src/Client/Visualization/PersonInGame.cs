/*
 * Extends the inherited Person type for in-game use and exposes the animated entity reached
 * through the inherited ogreEntity field, so that animation code can drive it.
 */
using Mogre;

using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.MudTV.AseParser;
using System;

namespace Seltalia.Crazytv.Client.Visualization
{
    [Serializable]
    public class PersonInGame : Seltalia.MudTV.AseParser.Person
    {
        public PersonInGame(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Get the animated entity
        /// </summary>
        public Entity GetEntityToAnimate()
        {
            return ogreEntity.getAnimatedEntity();
        }
    }
}
