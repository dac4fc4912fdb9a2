using System;
using System.Windows.Forms;

namespace ParticleEditor.CustomControls
{
    /// <summary>
    /// Button that normalises the vector held in three attached text boxes (x, y, z) when clicked;
    /// a zero vector is left as it is.
    /// </summary>
    public class NormalizeButton : Button
    {
        private TextBox boxX, boxY, boxZ;

        public void AttachTextBoxes(TextBox x, TextBox y, TextBox z)
        {
            boxX = x;
            boxY = y;
            boxZ = z;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (boxX == null)
                return;
            float x = PEUtil.ParseFloat(boxX.Text), y = PEUtil.ParseFloat(boxY.Text), z = PEUtil.ParseFloat(boxZ.Text);
            float len = (float)Math.Sqrt(x * x + y * y + z * z);
            if (float.IsNaN(len) || len == 0.0f)
                return;
            boxX.Text = PEUtil.FloatToString(x / len);
            boxY.Text = PEUtil.FloatToString(y / len);
            boxZ.Text = PEUtil.FloatToString(z / len);
        }
    }
}
