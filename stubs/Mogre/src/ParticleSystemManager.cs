// Stand-in for the Mogre renderer (not the real library): particle system templates by name, read from .particle scripts of the resource folders.
using System;
using System.Collections.Generic;
using System.IO;
namespace Mogre
{
    public partial class ParticleSystemManager
    {
        static ParticleSystemManager instance = new ParticleSystemManager();
        public static ParticleSystemManager Singleton { get { return instance; } }
        readonly SortedDictionary<string, ParticleSystem> templates = new SortedDictionary<string, ParticleSystem>(StringComparer.Ordinal);
        public ParticleSystem CreateTemplate(string name, string resourceGroup)
        {
            if (templates.ContainsKey(name)) throw new OgreException("ParticleSystem template with name '" + name + "' already exists.");
            var t = new ParticleSystem(name, resourceGroup);
            templates[name] = t;
            return t;
        }
        public ParticleSystem GetTemplate(string name) { ParticleSystem t; return templates.TryGetValue(name, out t) ? t : null; }
        /// <summary>
        /// The deleteTemplate flag is ignored, and an unknown name is passed over silently. Ogre
        /// throws when it cannot find the named template.
        /// </summary>
        public void RemoveTemplate(string name, bool deleteTemplate = true) { templates.Remove(name); }
        public void RemoveTemplatesByResourceGroup(string group) { foreach (var k in new List<string>(templates.Keys)) if (templates[k].ResourceGroupName == group) templates.Remove(k); }
        public ParticleSystemTemplateIterator GetTemplateIterator() { return new ParticleSystemTemplateIterator(templates); }
        public partial class ParticleSystemTemplateIterator : MapIterator<ParticleSystem>
        {
            readonly List<string> keys;
            internal ParticleSystemTemplateIterator(SortedDictionary<string, ParticleSystem> d) : base(d.Values) { keys = new List<string>(d.Keys); }
            public string CurrentKey { get { return keys[pos]; } }
        }
        internal ParticleSystem CreateSystem(string name, string templateName)
        {
            var t = GetTemplate(templateName);
            if (t == null) throw new OgreException("Cannot find required template '" + templateName + "'");
            var s = new ParticleSystem(name, t.ResourceGroupName);
            s.CopyFrom(t);
            return s;
        }
        internal void ParseText(string text, string groupName, string origin)
        {
            var lines = new List<string>();
            foreach (var raw in text.Split('\n'))
            {
                string l = raw;
                int c = l.IndexOf("//", StringComparison.Ordinal);
                if (c >= 0) l = l.Substring(0, c);
                l = l.Trim();
                // a brace may share a line with its header or stand alone
                while (l.Length > 0)
                {
                    int b = l.IndexOfAny(new[] { '{', '}' });
                    if (b < 0) { lines.Add(l); break; }
                    if (b > 0) lines.Add(l.Substring(0, b).Trim());
                    lines.Add(l[b].ToString());
                    l = l.Substring(b + 1).Trim();
                }
            }
            ParticleSystem sys = null; StringInterface sub = null; int depth = 0;
            foreach (var line in lines)
            {
                if (line == "{") { depth++; continue; }
                if (line == "}") { depth--; if (depth == 1) sub = null; else if (depth == 0) sys = null; continue; }
                string[] p = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                string key = p[0], val = p.Length > 1 ? p[1].Trim() : "";
                if (depth == 0)
                {
                    if (key == "particle_system")
                    {
                        string name = val.Split(':')[0].Trim();
                        sys = templates.ContainsKey(name) ? null : CreateTemplate(name, groupName);
                        if (sys != null) sys.Origin = origin;
                        else sys = new ParticleSystem(name, groupName);
                    }
                    continue;
                }
                if (sys == null) continue;
                if (depth == 1)
                {
                    if (key == "emitter") sub = sys.AddEmitter(val);
                    else if (key == "affector") sub = sys.AddAffector(val);
                    else sys.SetParameter(key, val);
                }
                else if (depth == 2 && sub != null) sub.SetParameter(key, val);
            }
        }
        internal void LoadScripts(IEnumerable<string> files, string group)
        {
            foreach (var f in files)
            {
                try { ParseText(File.ReadAllText(f), group, Path.GetFileName(f)); }
                catch (Exception) { }
            }
        }
    }
}
