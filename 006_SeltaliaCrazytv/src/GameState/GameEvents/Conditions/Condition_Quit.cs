/*
 * Matches quit events, optionally limited to quits that end the game. A table condition is parsed
 * into either a plain quit or a game-over quit, and game code builds the event with the bool
 * constructor. CheckCondition compares the pattern with the event, and the single flag is written
 * and read through the Boolean serializer factory.
 */
using System;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Network.Serializers;
using System.IO;

namespace Seltalia.Crazytv.GameState.GameEvents.Conditions
{
    [Serializable()]
    public class Condition_Quit : Condition
    {
        bool isGameOver;
        public Condition_Quit(bool gameOver)
            : base(ConditionType.Quit, ConditionFullfillInfo.Empty)
        {
            isGameOver = gameOver;
        }
        public Condition_Quit(String[] parameters)
            : base(ConditionType.Quit, parameters)
        {

        }

        protected override bool CheckCondition(Condition condition)
        {
            // The configured pattern is this instance and the argument is the event. A plain quit
            // pattern (flag false) matches every quit, while a game_over pattern matches only
            // events whose flag is true.
            return (condition as Condition_Quit).isGameOver || !isGameOver;
        }

        /// <summary>
        /// Two forms are accepted: no parameters gives a plain quit, and exactly one parameter
        /// "game_over" gives a game-over quit. Anything else fails the parse.
        /// </summary>
        protected override bool TryParse(string[] parameters)
        {
            if (parameters.Length == 0)
            {
                isGameOver = false;
                return true;
            }
            else if (parameters.Length == 1 && parameters[0] == "game_over")
            {
                isGameOver = true;
                return true;
            }
            return false;
        }

        protected override void Serializing(BinaryWriter outStream)
        {
            Factory<Boolean>.Get().SerializeComplete(isGameOver, outStream);
        }

        protected override void Deserializing(BinaryReader inStream)
        {
            isGameOver = Factory<Boolean>.Get().Deserialize(inStream);
        }
    }
}
