namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Names of scene points of a room's scene data, e.g. where an avatar stands.
    /// </summary>
    public enum ScenePointTags
    {
        Avatar_01
    }
}
