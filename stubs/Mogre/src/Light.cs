// Stand-in for the Mogre renderer (not the real library): a light keeps its type, colours, position, direction and ranges.
using System;
namespace Mogre
{
    public partial class Light : MovableObject
    {
        public enum LightTypes { LT_POINT, LT_DIRECTIONAL, LT_SPOTLIGHT }
        public Light(string name) : base(name) { Type = LightTypes.LT_POINT; DiffuseColour = ColourValue.White; SpecularColour = ColourValue.Black; Direction = Vector3.UNIT_Z; AttenuationRange = 100000; AttenuationConstant = 1; PowerScale = 1; SpotlightInnerAngle = new Radian(0.5236f); SpotlightOuterAngle = new Radian(0.7854f); SpotlightFalloff = 1; }
        public override string MovableType { get { return "Light"; } }
        public LightTypes Type { get; set; }
        public ColourValue DiffuseColour { get; set; }
        public ColourValue SpecularColour { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Direction { get; set; }
        public float AttenuationRange { get; private set; }
        public float AttenuationConstant { get; private set; }
        public float PowerScale { get; set; }
        public Radian SpotlightInnerAngle { get; set; }
        public Radian SpotlightOuterAngle { get; set; }
        public float SpotlightFalloff { get; set; }
        public void SetPosition(float x, float y, float z) { Position = new Vector3(x, y, z); }
        public void SetDirection(float x, float y, float z) { Direction = new Vector3(x, y, z); }
        public Vector3 DerivedPosition { get { return ParentNode != null ? ParentNode.ConvertLocalToWorldPosition(Position) : Position; } }
        public Vector3 DerivedDirection { get { return ParentNode != null ? ParentNode._getDerivedOrientation() * Direction : Direction; } }
    }
}
