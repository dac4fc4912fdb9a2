/*
 * Callback that outputs a music id and a repetition count and returns a bool.
 */
namespace Seltalia.Audio
{
    public delegate bool PlaylistProvider(out string musicId, out uint? repetitions);
}
