/*
 * Declares an empty UIBase subclass that adds no behaviour of its own.
 */
namespace UILogic
{
    public class kjbtnlist : UIBase
    {
    }
}
