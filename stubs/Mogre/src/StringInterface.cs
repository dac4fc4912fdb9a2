// Stand-in for the Mogre renderer (not the real library): objects with named string parameters (particle systems, emitters, affectors, renderers).
using System;
using System.Collections.Generic;
namespace Mogre
{
    public enum ParameterType { PT_BOOL, PT_REAL, PT_INT, PT_UNSIGNED_INT, PT_SHORT, PT_UNSIGNED_SHORT, PT_LONG, PT_UNSIGNED_LONG, PT_STRING, PT_VECTOR3, PT_MATRIX3, PT_MATRIX4, PT_QUATERNION, PT_COLOURVALUE }
    public partial class ParameterDef_NativePtr
    {
        public string name, description;
        public ParameterType paramType;
    }
    public partial class Const_ParameterList : List<ParameterDef_NativePtr>
    {
        public ConstIterator Begin() { return new ConstIterator(this, 0); }
        public ConstIterator End() { return new ConstIterator(this, Count); }
        public partial class ConstIterator
        {
            readonly Const_ParameterList list;
            readonly int index;
            internal ConstIterator(Const_ParameterList l, int i) { list = l; index = i; }
            public ParameterDef_NativePtr Value { get { return list[index]; } }
            public static ConstIterator operator ++(ConstIterator it) { return new ConstIterator(it.list, it.index + 1); }
            public static bool operator ==(ConstIterator a, ConstIterator b) { if (ReferenceEquals(a, b)) return true; if ((object)a == null || (object)b == null) return false; return a.list == b.list && a.index == b.index; }
            public static bool operator !=(ConstIterator a, ConstIterator b) { return !(a == b); }
            public override bool Equals(object o) { return this == o as ConstIterator; }
            public override int GetHashCode() { return index; }
        }
    }
    public partial class ParamDictionary
    {
        internal readonly Const_ParameterList defs = new Const_ParameterList();
        public Const_ParameterList GetParameters() { return defs; }
    }
    public partial class StringInterface
    {
        readonly ParamDictionary dict = new ParamDictionary();
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        protected void Def(string name, string defaultValue, ParameterType type = ParameterType.PT_REAL)
        {
            if (!values.ContainsKey(name)) dict.defs.Add(new ParameterDef_NativePtr { name = name, description = name, paramType = type });
            values[name] = defaultValue;
        }
        public ParamDictionary ParamDictionary { get { return dict; } }
        public Const_ParameterList GetParameters() { return dict.defs; }
        public string GetParameter(string name) { string v; return values.TryGetValue(name, out v) ? v : ""; }
        public virtual bool SetParameter(string name, string value)
        {
            if (!values.ContainsKey(name)) return false;
            values[name] = value ?? "";
            OnParameterChanged(name);
            return true;
        }
        public void CopyParametersTo(StringInterface dest) { foreach (var d in dict.defs) dest.SetParameter(d.name, GetParameter(d.name)); }
        protected virtual void OnParameterChanged(string name) { }
        internal float Real(string n) { return StringConverter.ParseReal(GetParameter(n)); }
        internal Vector3 Vec(string n) { return StringConverter.ParseVector3(GetParameter(n)); }
        internal ColourValue Col(string n) { return StringConverter.ParseColourValue(GetParameter(n)); }
        internal bool Bool(string n) { return StringConverter.ParseBool(GetParameter(n)); }
    }
}
