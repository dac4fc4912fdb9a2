namespace Seltalia.Util
{
    /// <summary>
    /// A typed weak reference whose target can be set again; null when unset or collected.
    /// </summary>
    public class WeakReference<T> where T : class
    {
        private readonly System.WeakReference reference = new System.WeakReference(null);

        public T TypedTarget
        {
            get { return reference.Target as T; }
            set { reference.Target = value; }
        }
    }
}
