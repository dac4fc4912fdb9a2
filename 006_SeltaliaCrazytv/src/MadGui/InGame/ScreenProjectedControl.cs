using Miyagi.Controls;
using Mogre;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui.InGame
{
    /// <summary>
    /// Allows us to set the position using a 3d-point
    /// </summary>
    public class ScreenProjectedControl : BaseTexturedControl
    {
        public ScreenProjectedControl(string name, string material, Size defaultSize) : base(name, material, defaultSize)
        {
        }

        /// <summary>
        /// Updates the position according to a 3d-point.
        /// </summary>
        /// <param name="position">The position in 3d space.</param>
        /// <param name="offset2d">The offset2d to move the icon by.</param>
        /// <returns>The distance to the camera</returns>
        public float UpdatePosition(Vector3 position, Vector2 offset2d)
        {
            //calculate the position projected onto the screen
            Vector2 screenPos;
            float distanceToCamera;
            // The camera is taken from the Miyagi GUI manager, so that camera must be set before
            // this is called.
            ProjectPosition(GuiManager.Singleton.Camera, position, out screenPos, out distanceToCamera);
            //move it by offset
            screenPos += offset2d;
            SetPositionCenter(screenPos);
            //if the distance is not a number, return -1
            if (float.IsNaN(distanceToCamera))
            {
                // Points behind the camera report -1 from ProjectPosition, so callers get -1 for
                // both that case and NaN.
                return -1.0f;
            }
            return distanceToCamera;
        }

        /// <summary>
        /// Sets the position center.
        /// </summary>
        /// <param name="centerposition">The centerposition.</param>
        private void SetPositionCenter(Vector2 centerposition)
        {
            // Converts the center to a top-left corner, e.g. a 32x32 control centered at (100,50)
            // goes to (84,34).
            Vector2 pos = new Vector2(centerposition.x - base.Width/2f, centerposition.y - base.Height/2f);
            SetBounds((int) pos.x, (int) pos.y, base.Width, base.Height);
        }

        /// <summary>
        /// Projects the position.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="oWorldPos">The o world pos.</param>
        private void ProjectPosition(Camera camera, Vector3 oWorldPos, out Vector2 projectedPosition, out float distance)
        {
            Matrix4 m_matProj = camera.ProjectionMatrix;
            Matrix4 m_matView = camera.GetViewMatrix(true);

            Vector4 m_vVertex = new Vector4(oWorldPos.x, oWorldPos.y, oWorldPos.z, 1.0f);
            Vector4 outPoint = m_matView*m_vVertex;
            outPoint = m_matProj*outPoint;

            Vector2 newPos;
            // A negative z after projection means the point is behind the camera; it is placed at
            // (2,2), off the screen.
            if (outPoint.z < 0.0f)
            {
                distance = -1.0f;
                newPos = new Vector2(2, 2);
            }
            else
            {
                distance = outPoint.z;
                // Perspective divide to normalized device coordinates in the range -1 to 1.
                Vector2 result = new Vector2(outPoint.x/outPoint.w,
                    outPoint.y/outPoint.w);
                // Maps -1..1 to 0..1, e.g. x of 0 becomes 0.5, the middle of the screen.
                newPos = (result + 1)*0.5f;
                // X and Y are now in the range 0 to 1 where (0,0) is the top-left
                // corner of the screen, so we need to invert Y.
                newPos.y = 1 - newPos.y;
                // Positions more than one screen away are clamped to 2 so the control sits off the
                // screen instead of at an extreme coordinate.
                if (newPos.y > 2 || newPos.y < -1)
                {
                    newPos.y = 2;
                }
                if (newPos.x > 2 || newPos.x < -1)
                {
                    newPos.x = 2;
                }
            }
            // Scales the 0..1 value to pixels using the application window size.
            projectedPosition = new Vector2(newPos.x*ClientMain.App.Width, newPos.y*ClientMain.App.Height);
        }
    }
}
