/*
 * Distinguishes audio media from video media for the client's video player.
 */
namespace Seltalia.Crazytv.Client.VideoPlayer
{
    enum MediaType
    {
        Audio,
        Video
    }
}
