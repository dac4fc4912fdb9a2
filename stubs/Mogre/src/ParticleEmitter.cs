// Stand-in for the Mogre renderer (not the real library): particle emitters (Point, Box, Cylinder, Ellipsoid, HollowEllipsoid, Ring) with their parameters.
using System;
namespace Mogre
{
    public partial class ParticleEmitter : StringInterface
    {
        internal float remainder;
        public ParticleEmitter(ParticleSystem parent, string type)
        {
            Parent = parent; Type = type;
            Def("angle", "0"); Def("colour", "1 1 1 1", ParameterType.PT_COLOURVALUE); Def("colour_range_start", "1 1 1 1", ParameterType.PT_COLOURVALUE); Def("colour_range_end", "1 1 1 1", ParameterType.PT_COLOURVALUE);
            Def("direction", "1 0 0", ParameterType.PT_VECTOR3); Def("up", "0 1 0", ParameterType.PT_VECTOR3); Def("direction_position_reference", "0 0 0 0");
            Def("emission_rate", "10"); Def("position", "0 0 0", ParameterType.PT_VECTOR3);
            Def("velocity", "1"); Def("velocity_min", "1"); Def("velocity_max", "1");
            Def("time_to_live", "5"); Def("time_to_live_min", "5"); Def("time_to_live_max", "5");
            // Duration and repeat_delay are stored but never read by Emit or
            // ParticleSystem._update, so an emitter keeps emitting until Enabled is cleared. In
            // Ogre a positive duration turns the emitter off after that time, and repeat_delay
            // turns it back on.
            Def("duration", "0"); Def("duration_min", "0"); Def("duration_max", "0");
            Def("repeat_delay", "0"); Def("repeat_delay_min", "0"); Def("repeat_delay_max", "0");
            Def("name", "", ParameterType.PT_STRING); Def("emit_emitter", "", ParameterType.PT_STRING);
            if (type != "Point")
            { Def("width", "100"); Def("height", "100"); Def("depth", "100"); }
            if (type == "HollowEllipsoid") { Def("inner_width", "0.5"); Def("inner_height", "0.5"); Def("inner_depth", "0.5"); }
            if (type == "Ring") { Def("inner_width", "0.5"); Def("inner_height", "0.5"); }
            Enabled = true;
        }
        protected override void OnParameterChanged(string name)
        {
            if (name == "velocity") { base.SetParameter("velocity_min", GetParameter(name)); base.SetParameter("velocity_max", GetParameter(name)); }
            else if (name == "time_to_live") { base.SetParameter("time_to_live_min", GetParameter(name)); base.SetParameter("time_to_live_max", GetParameter(name)); }
            else if (name == "duration") { base.SetParameter("duration_min", GetParameter(name)); base.SetParameter("duration_max", GetParameter(name)); }
            else if (name == "repeat_delay") { base.SetParameter("repeat_delay_min", GetParameter(name)); base.SetParameter("repeat_delay_max", GetParameter(name)); }
            else if (name == "colour") { base.SetParameter("colour_range_start", GetParameter(name)); base.SetParameter("colour_range_end", GetParameter(name)); }
        }
        public ParticleSystem Parent { get; private set; }
        public string Type { get; private set; }
        public bool Enabled { get; set; }
        public string Name { get { return GetParameter("name"); } set { SetParameter("name", value); } }
        public Vector3 Position { get { return Vec("position"); } set { SetParameter("position", StringConverter.ToString(value)); } }
        public Vector3 Direction { get { return Vec("direction"); } set { SetParameter("direction", StringConverter.ToString(value)); } }
        public Vector3 Up { get { return Vec("up"); } set { SetParameter("up", StringConverter.ToString(value)); } }
        public void SetUp(Vector3 up) { Up = up; }
        public Radian Angle { get { return new Radian(Real("angle") * Math.fDeg2Rad); } set { SetParameter("angle", StringConverter.ToString(value.ValueDegrees)); } }
        public float EmissionRate { get { return Real("emission_rate"); } set { SetParameter("emission_rate", StringConverter.ToString(value)); } }
        public float MinParticleVelocity { get { return Real("velocity_min"); } set { SetParameter("velocity_min", StringConverter.ToString(value)); } }
        public float MaxParticleVelocity { get { return Real("velocity_max"); } set { SetParameter("velocity_max", StringConverter.ToString(value)); } }
        public float MinTimeToLive { get { return Real("time_to_live_min"); } set { SetParameter("time_to_live_min", StringConverter.ToString(value)); } }
        public float MaxTimeToLive { get { return Real("time_to_live_max"); } set { SetParameter("time_to_live_max", StringConverter.ToString(value)); } }
        public ColourValue Colour { get { return Col("colour"); } set { SetParameter("colour", StringConverter.ToString(value)); } }
        public float Duration { get { return Real("duration"); } set { SetParameter("duration", StringConverter.ToString(value)); } }
        internal Particle Emit()
        {
            float r = Math.UnitRandom();
            var p = new Particle();
            Vector3 offset = Vector3.ZERO;
            // Every type except Point draws its offset uniformly from a box of width, height and
            // depth centred on the position. Ogre's Ellipsoid, HollowEllipsoid, Cylinder and Ring
            // emitters pick points inside their own shapes, and the inner sizes are never read
            // here.
            if (Type != "Point") offset = new Vector3(Math.SymmetricRandom() * Real("width") * 0.5f, Math.SymmetricRandom() * Real("height") * 0.5f, Math.SymmetricRandom() * Real("depth") * 0.5f);
            p.position = Position + offset;
            Vector3 dir = Direction;
            float angle = Real("angle") * Math.fDeg2Rad;
            if (angle > 0)
            {
                Vector3 axis = dir.Perpendicular;
                axis = new Quaternion(new Radian(Math.UnitRandom() * Math.TWO_PI), dir.NormalisedCopy) * axis;
                dir = new Quaternion(new Radian(Math.UnitRandom() * angle), axis) * dir;
            }
            float vmin = MinParticleVelocity, vmax = MaxParticleVelocity, tmin = MinTimeToLive, tmax = MaxTimeToLive;
            p.direction = dir.NormalisedCopy * (vmin + (vmax - vmin) * r);
            p.timeToLive = p.totalTimeToLive = tmin + (tmax - tmin) * Math.UnitRandom();
            ColourValue c0 = Col("colour_range_start"), c1 = Col("colour_range_end");
            p.colour = c0 + (c1 - c0) * Math.UnitRandom();
            return p;
        }
    }
}
