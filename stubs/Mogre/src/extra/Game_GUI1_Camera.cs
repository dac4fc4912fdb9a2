// Stand-in for the Mogre renderer (not the real library): the camera's view matrix with the frustum flag the game's screen projection passes.
namespace Mogre
{
    public partial class Camera
    {
        public Matrix4 GetViewMatrix(bool ownFrustumOnly) { return GetViewMatrix(); }
    }
}
