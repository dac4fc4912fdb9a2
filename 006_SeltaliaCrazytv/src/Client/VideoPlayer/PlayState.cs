/*
 * Names the playback states of the client's video player, including initialization.
 */
namespace Seltalia.Crazytv.Client.VideoPlayer
{
    enum PlayState
    {
        Stopped,
        Paused,
        Running,
        Init
    }
}
