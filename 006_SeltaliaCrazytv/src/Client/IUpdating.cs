/*
 * Declares a client-side contract for objects advanced with a long time value.
 */
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.Server;

namespace Seltalia.Crazytv.Client
{
    interface IUpdating
    {
        void Update(long time);
    }
}
