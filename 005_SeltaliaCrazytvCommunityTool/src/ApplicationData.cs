/*
 * Configures application data for the MudTV tool: no publisher segment in the application path,
 * and settings read from toolsconfig.cfg.
 */
using Seltalia.Util.Configuration;


namespace Seltalia.Crazytv.CommunityTool
{
    public class ApplicationData : GameApplicationData
    {
        public override bool IncludePublisherInApplicationPath { get { return false; } }
        public override string ApplicationPathName { get { return "MudTV"; } }
        protected override string ConfigFilename { get { return "toolsconfig.cfg"; } }
    }
}
