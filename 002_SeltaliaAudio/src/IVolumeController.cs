/*
 * Supplies the master and per-category volume levels that the audio system reads.
 */
namespace Seltalia.Audio
{
    public interface IVolumeController
    {
        float GetMasterVolume();

        float GetCategoryVolume(string category);
    }
}
