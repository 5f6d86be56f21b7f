using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score view's snap: moves the GridLayoutGroup content so that one page (child) is centred.
/// </summary>
public class CenterOnChild : MonoBehaviour
{
    [SerializeField]
    private GridLayoutGroup content;

    private Vector3 firstpos;

    void Awake()
    {
        // The content's position in the scene centres the first page.
        firstpos = content.transform.localPosition;
    }

    /// <summary>
    /// Pages are one cellSize.x apart, so page index sits index cells left of the first page.
    /// </summary>
    public void nextchild(int index)
    {
        content.transform.localPosition = new Vector3(firstpos.x - index * content.cellSize.x, firstpos.y, firstpos.z);
        Debug.Log("nextchild " + index);
    }
}
