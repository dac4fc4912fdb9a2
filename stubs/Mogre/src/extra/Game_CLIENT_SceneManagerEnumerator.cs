// Stand-in for the Mogre renderer (not the real library): the scene manager registry, which is the root's.
namespace Mogre
{
    public partial class SceneManagerEnumerator
    {
        static readonly SceneManagerEnumerator instance = new SceneManagerEnumerator();
        public static SceneManagerEnumerator Singleton { get { return instance; } }
        public void DestroySceneManager(SceneManager sm) { Root.Singleton.DestroySceneManager(sm); }
    }
}
