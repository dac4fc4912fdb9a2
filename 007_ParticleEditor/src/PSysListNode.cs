/*
 * Pairs a particle system name with its template name for display as a list entry.
 */
namespace ParticleEditor
{
    public class PSysListNode
    {
        public string ParticleSystemName;
        public string TemplateName;
        public PSysListNode(string PSysName, string tmplName)
        {
            ParticleSystemName = PSysName;
            TemplateName = tmplName;
        }

        /// <summary>
        /// For template "Fire" and system "PS1" this gives "Fire ( PS1 ) ".
        /// </summary>
        public override string ToString()
        {
            return TemplateName + " ( " + ParticleSystemName + " ) ";
        }
    }
}
