// Addition to the LitJson package (0.19.0 has no JsonData.Enumerator()): the object's members as a
// dictionary enumerator.
using System.Collections;

namespace LitJson
{
    public static class JsonDataProjectExtensions
    {
        public static IDictionaryEnumerator Enumerator(this JsonData data)
        {
            return ((IDictionary)data).GetEnumerator();
        }
    }
}
