// Stand-in for the Mogre renderer (not the real library): managers of shader programs; they keep no programs (nothing is drawn).
namespace Mogre
{
    public partial class GpuProgramManager : ResourceManager
    {
        static GpuProgramManager instance = new GpuProgramManager();
        public static GpuProgramManager Singleton { get { return instance; } }
        public GpuProgramManager() { ResourceType = "GpuProgram"; }
    }
    public partial class HighLevelGpuProgramManager : ResourceManager
    {
        static HighLevelGpuProgramManager instance = new HighLevelGpuProgramManager();
        public static HighLevelGpuProgramManager Singleton { get { return instance; } }
        public HighLevelGpuProgramManager() { ResourceType = "HighLevelGpuProgram"; }
    }
}
