/*
 * Drives the DefectTV material: two textures on pass zero, a noise visibility fragment parameter,
 * and one vertex parameter per colour channel packing (posX, posY, scaleX, scaleY). A channel's
 * offset and scale share one Vector4, so the class keeps the last values in fields; setting only
 * an offset re-sends the stored scale, and vice versa. The constructor starts all three channels
 * at offset 0 and scale 1, with noise at 0.5.
 */
using Mogre;
using Seltalia.MogreUtil.Materials;

namespace Seltalia.Crazytv.Client.Sequences
{
    public class DefectTvMaterial : MaterialWrapper
    {
        private const string MATERIAL_NAME = "DefectTV";

        private const string PARAM_TRANSFORM_RED = "TransformedRed";
        private const string PARAM_TRANSFORM_GREEN = "TransformedGreen";
        private const string PARAM_TRANSFORM_BLUE = "TransformedBlue";
        private const string PARAM_NOISE_VISIBILITY = "NoiseVisibility";

        private float noiseAmount;
        /// <summary>
        /// Cached copies of what was last sent to the shader. The getters read them, and they are
        /// reused whenever the other half of a channel's Vector4 changes.
        /// </summary>
        private Vector2 positionRed;
        private Vector2 positionGreen;
        private Vector2 positionBlue;
        private Vector2 scaleRed;
        private Vector2 scaleGreen;
        private Vector2 scaleBlue;

        public string TvTexture {set {SetTexture(GetZeroPass(), 0, value);}}
        public string NoiseTexture { set { SetTexture(GetZeroPass(), 1, value); } }

        public float NoiseAmount {
            get { return noiseAmount; }
            set {
                noiseAmount = value;
                // Values above 1 are stored and sent as 1.0. Lower values, including negative
                // ones, pass through as given.
                if (noiseAmount > 1.0) noiseAmount = 1.0f;

                SetFragmentParameter(GetZeroPass(), PARAM_NOISE_VISIBILITY, noiseAmount); 
            }
        }

        public Vector2 PositionRed {
            get { return positionRed; }
            set {
                positionRed = value;
                // Pairs the new offset with the stored red scale: after ScaleRed = (2, 2), setting
                // PositionRed = (0.1, 0) sends (0.1, 0, 2, 2).
                SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_RED, new Vector4(value.x, value.y, scaleRed.x, scaleRed.y));
            }
        }

        public Vector2 PositionGreen {
            get { return positionGreen; }
            set {
                positionGreen = value;
                SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_GREEN, new Vector4(value.x, value.y, scaleGreen.x, scaleGreen.y));
            }
        }

        public Vector2 PositionBlue {
            get { return positionBlue; }
            set {
                positionBlue = value;
                SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_BLUE, new Vector4(value.x, value.y, scaleBlue.x, scaleBlue.y));
            }
        }

        public Vector2 ScaleRed {
            get { return scaleRed; }
            set {
                scaleRed = value;
                SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_RED, new Vector4(positionRed.x, positionRed.y, value.x, value.y));
            }
        }

        public Vector2 ScaleGreen {
            get { return scaleGreen; }
            set {
                scaleGreen = value;
                SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_GREEN, new Vector4(positionGreen.x, positionGreen.y, value.x, value.y));
            }
        }

        public Vector2 ScaleBlue {
            get { return scaleBlue; }
            set {
                scaleBlue = value;
                SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_BLUE, new Vector4(positionBlue.x, positionBlue.y, value.x, value.y));
            }
        }

        public DefectTvMaterial() : base(MATERIAL_NAME) 
        {
            // Sends every channel's parameter once, so the cached fields and the shader values
            // agree before any property is changed.
            SetRedTransform(0,0,1,1);
            SetGreenTransform(0, 0, 1, 1);
            SetBlueTransform(0, 0, 1, 1);
            NoiseAmount = 0.5f;
        }

        /// <summary>
        /// Sets a channel's offset and scale with one shader write, where PositionRed and ScaleRed
        /// would need two.
        /// </summary>
        public void SetRedTransform(float posX, float posY, float scaleX, float scaleY)
        {
            positionRed.x = posX;
            positionRed.y = posY;
            scaleRed.x = scaleX;
            scaleRed.y = scaleY;
            SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_RED, new Vector4(posX, posY, scaleX, scaleY));
        }

        public void SetGreenTransform(float posX, float posY, float scaleX, float scaleY)
        { 
            positionGreen.x = posX;
            positionGreen.y = posY;
            scaleGreen.x = scaleX;
            scaleGreen.y = scaleY;
            SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_GREEN, new Vector4(posX, posY, scaleX, scaleY));
        }

        public void SetBlueTransform(float posX, float posY, float scaleX, float scaleY)
        { 
            positionBlue.x = posX;
            positionBlue.y = posY;
            scaleBlue.x = scaleX;
            scaleBlue.y = scaleY;
            SetVertexParameter(GetZeroPass(), PARAM_TRANSFORM_BLUE, new Vector4(posX, posY, scaleX, scaleY));
        }
    }
}
