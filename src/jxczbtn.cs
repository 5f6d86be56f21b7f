/*
 * Passes a press on an improvisation slot or answer tile to jxczmgr.swapimg, giving its GameObject
 * name, cached once in Start, and its Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class jxczbtn : MonoBehaviour
{
    private jxczmgr jxcz;
    private Image img;
    private string name;

    // Use this for initialization
    private void Start()
    {
        jxcz = GameObject.Find("Canvas/gamemanager/jixingchuangzuo").GetComponent<jxczmgr>();
        img = this.gameObject.GetComponent<Image>();
        name = this.gameObject.name;
    }

    public void btndown()
    {
        jxcz.swapimg(name, img);
    }
}
