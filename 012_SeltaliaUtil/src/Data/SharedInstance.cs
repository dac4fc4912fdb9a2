/*
 * Creates the value on the first read of Instance by calling the factory once, then returns the
 * stored result. The instanced flag marks creation, so a null result is stored too.
 */
using System;

namespace Seltalia.Util.Data
{
    public class SharedInstance<T>
    {
        bool instanced = false;
        T data;
        Func<T> dataFactory;

        public SharedInstance(Func<T> dataFactory)
        {
            this.dataFactory = dataFactory;
        }

        public T Instance
        {
            get
            {
                if (!instanced) {
                    data = dataFactory();
                    instanced = true;
                }
                return data;
            }
            
        }

    }
}
