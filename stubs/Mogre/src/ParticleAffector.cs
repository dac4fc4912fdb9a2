// Stand-in for the Mogre renderer (not the real library): particle affectors with their parameters; force, fading, scaling and rotation act on the particles.
using System;
namespace Mogre
{
    public partial class ParticleAffector : StringInterface
    {
        public ParticleAffector(ParticleSystem parent, string type)
        {
            Parent = parent; Type = type;
            switch (type)
            {
                case "LinearForce": Def("force_vector", "0 -100 0", ParameterType.PT_VECTOR3); Def("force_application", "add", ParameterType.PT_STRING); break;
                case "ColourFader": Def("red", "0"); Def("green", "0"); Def("blue", "0"); Def("alpha", "0"); break;
                case "ColourFader2":
                    foreach (var n in new[] { "red1", "green1", "blue1", "alpha1", "red2", "green2", "blue2", "alpha2" }) Def(n, "0");
                    Def("state_change", "1"); break;
                case "Scaler": Def("rate", "0"); break;
                case "Rotator": Def("rotation_speed_range_start", "0"); Def("rotation_speed_range_end", "0"); Def("rotation_range_start", "0"); Def("rotation_range_end", "0"); break;
                case "ColourInterpolator":
                    for (int i = 0; i < 6; i++) { Def("colour" + i, "0.5 0.5 0.5 0", ParameterType.PT_COLOURVALUE); Def("time" + i, "1"); }
                    break;
                case "ColourImage": Def("image", "", ParameterType.PT_STRING); break;
                case "DeflectorPlane": Def("plane_point", "0 0 0", ParameterType.PT_VECTOR3); Def("plane_normal", "0 1 0", ParameterType.PT_VECTOR3); Def("bounce", "1"); break;
                case "DirectionRandomiser": Def("randomness", "1"); Def("scope", "1"); Def("keep_velocity", "false", ParameterType.PT_BOOL); break;
            }
        }
        public ParticleSystem Parent { get; private set; }
        public string Type { get; private set; }
        internal void Affect(Particle p, float dt)
        {
            // Only LinearForce, ColourFader, Scaler, Rotator and DeflectorPlane change particles
            // here, and the other defined types leave them as they are. The Rotator's range
            // parameters are also never read. In Ogre each type acts, and the rotator seeds
            // rotation and speed when a particle is created.
            switch (Type)
            {
                case "LinearForce":
                    if (GetParameter("force_application") == "average") p.direction = (p.direction + Vec("force_vector")) / 2;
                    else p.direction += Vec("force_vector") * dt;
                    break;
                case "ColourFader": p.colour = (p.colour + new ColourValue(Real("red"), Real("green"), Real("blue"), Real("alpha")) * dt).SaturateCopy(); break;
                case "Scaler": p.width += Real("rate") * dt; p.height += Real("rate") * dt; break;
                case "Rotator": p.rotation += new Radian(p.rotationSpeed * dt); break;
                case "DeflectorPlane":
                    {
                        Vector3 n = Vec("plane_normal"), pt = Vec("plane_point");
                        Vector3 next = p.position + p.direction * dt;
                        if (n.DotProduct(next - pt) < 0) p.direction = (p.direction - 2 * p.direction.DotProduct(n) * n) * Real("bounce");
                        break;
                    }
            }
        }
    }
}
