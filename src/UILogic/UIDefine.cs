/*
 * Nested UIsp class exposes three static strings whose values equal their own field names.
 */
namespace UILogic
{
    public class UIDefine
    {
        public UIDefine() { }
        public class UIsp
        {
            public UIsp() { }
            public static string KT = "KT";
            public static string KJ = "KJ";
            public static string BJ = "BJ";

        }
    }
}
