using UnityEngine;

namespace CALRIFEN.Framwork.display
{
    /// <summary>
    /// An operation applied to each display object by DisplayObject.forEach.
    /// </summary>
    public delegate void DisplayOperator(GameObject display);
}
