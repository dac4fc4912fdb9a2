// Stand-in for the Mogre renderer (not the real library): particle systems keep parameters, emitters and affectors and simulate their particles each frame (nothing drawn).
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class Particle
    {
        public Vector3 position, direction;
        public ColourValue colour = ColourValue.White;
        public float timeToLive, totalTimeToLive, rotationSpeed, width, height;
        public Radian rotation;
    }
    public partial class ParticleSystemRenderer : StringInterface
    {
        public ParticleSystemRenderer(string type)
        {
            Type = type;
            Def("billboard_type", "point", ParameterType.PT_STRING); Def("billboard_origin", "center", ParameterType.PT_STRING); Def("billboard_rotation_type", "texcoord", ParameterType.PT_STRING);
            Def("common_direction", "0 0 1", ParameterType.PT_VECTOR3); Def("common_up_vector", "0 1 0", ParameterType.PT_VECTOR3);
            Def("point_rendering", "false", ParameterType.PT_BOOL); Def("accurate_facing", "false", ParameterType.PT_BOOL);
        }
        public string Type { get; private set; }
    }
    public partial class BillboardParticleRenderer : ParticleSystemRenderer
    {
        public BillboardParticleRenderer() : base("billboard") { }
        public Vector3 CommonDirection { get { return Vec("common_direction"); } set { SetParameter("common_direction", StringConverter.ToString(value)); } }
        public Vector3 CommonUpVector { get { return Vec("common_up_vector"); } set { SetParameter("common_up_vector", StringConverter.ToString(value)); } }
    }
    public partial class ParticleSystem : MovableObject
    {
        readonly StringInterface si = new Params();
        class Params : StringInterface
        {
            public Params()
            {
                Def("quota", "10", ParameterType.PT_UNSIGNED_INT); Def("emit_emitter_quota", "10", ParameterType.PT_UNSIGNED_INT); Def("material", "BaseWhite", ParameterType.PT_STRING);
                Def("particle_width", "100"); Def("particle_height", "100"); Def("cull_each", "false", ParameterType.PT_BOOL); Def("renderer", "billboard", ParameterType.PT_STRING);
                // Iteration_interval, nonvisible_update_timeout, cull_each, sorted and
                // emit_emitter_quota are only stored, and _update never reads them. In Ogre,
                // iteration_interval makes updates advance in fixed steps.
                Def("sorted", "false", ParameterType.PT_BOOL); Def("local_space", "false", ParameterType.PT_BOOL); Def("iteration_interval", "0"); Def("nonvisible_update_timeout", "0");
            }
        }
        readonly List<ParticleEmitter> emitters = new List<ParticleEmitter>();
        readonly List<ParticleAffector> affectors = new List<ParticleAffector>();
        readonly List<Particle> particles = new List<Particle>();
        public ParticleSystem(string name, string resourceGroupName = ResourceGroupManager.DEFAULT_RESOURCE_GROUP_NAME) : base(name)
        { ResourceGroupName = resourceGroupName; Renderer = new BillboardParticleRenderer(); SpeedFactor = 1; }
        public override string MovableType { get { return "ParticleSystem"; } }
        public string ResourceGroupName { get; internal set; }
        public string Origin { get; set; }
        public ParticleSystemRenderer Renderer { get; private set; }
        public string RendererName { get { return Renderer.Type; } set { if (value != Renderer.Type) { var r = value == "billboard" ? new BillboardParticleRenderer() : new ParticleSystemRenderer(value); Renderer.CopyParametersTo(r); Renderer = r; } si.SetParameter("renderer", value); } }
        public ParamDictionary ParamDictionary { get { return si.ParamDictionary; } }
        public Const_ParameterList GetParameters() { return si.GetParameters(); }
        public string GetParameter(string name) { return si.GetParameter(name); }
        public bool SetParameter(string name, string value)
        {
            if (name == "renderer") { RendererName = value; return true; }
            if (si.SetParameter(name, value)) return true;
            return Renderer.SetParameter(name, value);
        }
        public string MaterialName { get { return si.GetParameter("material"); } set { si.SetParameter("material", value); } }
        /// <summary>
        /// The group argument is ignored and only the name is stored, whereas Ogre uses the group
        /// to look up the material.
        /// </summary>
        public void SetMaterialName(string name, string group = ResourceGroupManager.AUTODETECT_RESOURCE_GROUP_NAME) { MaterialName = name; }
        public float DefaultWidth { get { return si.Real("particle_width"); } set { si.SetParameter("particle_width", StringConverter.ToString(value)); } }
        public float DefaultHeight { get { return si.Real("particle_height"); } set { si.SetParameter("particle_height", StringConverter.ToString(value)); } }
        public uint ParticleQuota { get { return StringConverter.ParseUnsignedInt(si.GetParameter("quota")); } set { si.SetParameter("quota", StringConverter.ToString(value)); } }
        public bool KeepParticlesInLocalSpace { get { return si.Bool("local_space"); } set { si.SetParameter("local_space", StringConverter.ToString(value)); } }
        public float SpeedFactor { get; set; }
        public ushort NumEmitters { get { return (ushort)emitters.Count; } }
        public ParticleEmitter GetEmitter(ushort i) { return emitters[i]; }
        public ParticleEmitter GetEmitter(int i) { return emitters[i]; }
        /// <summary>
        /// Any type string is accepted here, whereas Ogre throws when no emitter or affector
        /// factory of that name exists. Here an unknown emitter gets the box parameters, and an
        /// unknown affector gets none and does nothing.
        /// </summary>
        public ParticleEmitter AddEmitter(string type) { var e = new ParticleEmitter(this, type); emitters.Add(e); return e; }
        public void RemoveEmitter(ushort i) { emitters.RemoveAt(i); }
        public void RemoveEmitter(int i) { emitters.RemoveAt(i); }
        public void RemoveEmitter(ParticleEmitter e) { emitters.Remove(e); }
        public ushort NumAffectors { get { return (ushort)affectors.Count; } }
        public ParticleAffector GetAffector(ushort i) { return affectors[i]; }
        public ParticleAffector GetAffector(int i) { return affectors[i]; }
        public ParticleAffector AddAffector(string type) { var a = new ParticleAffector(this, type); affectors.Add(a); return a; }
        public void RemoveAffector(ushort i) { affectors.RemoveAt(i); }
        public void RemoveAffector(int i) { affectors.RemoveAt(i); }
        public uint NumParticles { get { return (uint)particles.Count; } }
        public Particle GetParticle(uint i) { return particles[(int)i]; }
        public void Clear() { particles.Clear(); }
        public void CopyFrom(ParticleSystem t)
        {
            foreach (var d in t.GetParameters()) si.SetParameter(d.name, t.GetParameter(d.name));
            RendererName = t.RendererName;
            t.Renderer.CopyParametersTo(Renderer);
            emitters.Clear(); affectors.Clear();
            foreach (var e in t.emitters) { var n = AddEmitter(e.Type); e.CopyParametersTo(n); n.Enabled = e.Enabled; }
            foreach (var a in t.affectors) a.CopyParametersTo(AddAffector(a.Type));
            Origin = t.Origin;
        }
        public override AxisAlignedBox BoundingBox
        {
            get
            {
                // In the node's space, padded by half the particle size; world-space particles are taken back into it.
                var b = new AxisAlignedBox();
                bool world = !KeepParticlesInLocalSpace && ParentNode != null;
                Matrix4 toLocal = world ? ParentNode._getFullTransform().Inverse() : Matrix4.IDENTITY;
                foreach (var p in particles)
                {
                    Vector3 c = world ? toLocal * p.position : p.position, pad = Vector3.UNIT_SCALE * (0.5f * System.Math.Max(p.width, p.height));
                    b.Merge(c - pad); b.Merge(c + pad);
                }
                return b;
            }
        }
        public void _update(float timeElapsed)
        {
            float dt = timeElapsed * SpeedFactor;
            if (dt <= 0) return;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                var p = particles[i];
                p.timeToLive -= dt;
                if (p.timeToLive <= 0) particles.RemoveAt(i);
            }
            foreach (var p in particles) foreach (var a in affectors) a.Affect(p, dt);
            foreach (var p in particles) p.position += p.direction * dt;
            bool world = !KeepParticlesInLocalSpace && ParentNode != null;
            uint quota = ParticleQuota;
            foreach (var e in emitters)
            {
                if (!e.Enabled) continue;
                e.remainder += e.EmissionRate * dt;
                int n = (int)e.remainder;
                e.remainder -= n;
                for (int k = 0; k < n && particles.Count < quota; k++)
                {
                    var p = e.Emit();
                    p.width = DefaultWidth; p.height = DefaultHeight;
                    if (world) { p.position = ParentNode.ConvertLocalToWorldPosition(p.position); p.direction = ParentNode._getDerivedOrientation() * p.direction; }
                    particles.Add(p);
                }
            }
        }
    }
}
