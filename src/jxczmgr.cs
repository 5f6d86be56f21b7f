/*
 * A press whose name is not "daan" stores that Image and opens the answer panel; a "daan" press
 * copies its sprite into the stored Image and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class jxczmgr : MonoBehaviour
{
    [SerializeField] private GameObject daansp;
    private Image tempimg;

    public void swapimg(string name, Image img)
    {
        if (name == "daan")
        {
            tempimg.sprite = img.sprite;
            daansp.SetActive(false);
        }
        else
        {
            tempimg = img;
            daansp.SetActive(true);
        }
    }
}
