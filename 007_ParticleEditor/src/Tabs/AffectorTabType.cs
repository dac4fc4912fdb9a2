/*
 * Names each kind of particle affector that gets its own editor tab.
 */
using System.Windows.Forms;

namespace ParticleEditor.Tabs
{
    public enum AffectorTabType
    {
        /// <summary>
        /// Values take the default numbering, starting at zero.
        /// </summary>
        ATT_LINEAR_FORCE,
        ATT_COLOURFADER,
        ATT_COLOURFADER2,
        ATT_SCALER,
        ATT_ROTATOR,
        ATT_COLOURINTERPOLATOR,
        ATT_COLOURIMAGE,
        ATT_DEFLECTORPLANE,
        ATT_DIRECTIONRANDOMISER,

    };
}
