/*
 * Lazy singleton for plain classes: Instance builds one T with new T() on first read and returns
 * the same object afterwards. Instance never calls Init.
 */
namespace RENRITIA.Framwork
{
    public class ISingleton<T> 
        where T : new()
    {
        public ISingleton()
        {

        }

        protected static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = new T();
                return instance;
            }
        }

        public virtual void Init()
        { }
    }
}
