/*
 * Event-argument types for editor changes. Attribute edits carry an attribute name, its new value
 * as text and the UInt16 index of the emitter or affector. Creation, selection, addition and
 * removal events carry a name, type string, flag or index.
 */
using System;

namespace ParticleEditor
{
    public class EmitterChangedArgs : EventArgs
    {
        public string EmitterAttribute;
        public string value;
        public UInt16 EmitterIndex;
    }

    public class AffectorChangedArgs : EventArgs
    {
        public string AffectorAttribute;
        public string value;
        public UInt16 AffectorIndex;
    }

    public class EffectCreatedArgs : EventArgs
    {
        public string EffectName;
    }

    public class EffectSelectedArgs : EventArgs
    {
        public string EffectName;
        public bool Selected;
    }

    public class EmitterAddedArgs : EventArgs
    {
        public string Type;
    }

    public class AffectorAddedArgs : EventArgs
    {
        public string Type;
    }

    public class AffectorRemovedArgs : EventArgs
    {
        public UInt16 index;
    }


}
