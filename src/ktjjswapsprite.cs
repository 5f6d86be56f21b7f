/*
 * On Start, hides the three tp objects. For classroom name gq, fzg or sf, it then puts that set's
 * sprites onto the buttons in order. Any other name leaves the button images as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class ktjjswapsprite : MonoBehaviour
{
    [SerializeField]
    Sprite[] gq;
    [SerializeField]
    Sprite[] fzg;
    [SerializeField]
    Sprite[] sf;
    [SerializeField]
    Image[] btnlist;
    [SerializeField]
    GameObject[] tp;

    void Start()
    {

        setactiv();
        if (Global.classroomname == "gq")
        {
            Debug.Log("执行了");
            swapbtnsprite(gq);
        }
        else if (Global.classroomname == "fzg")
        {
            swapbtnsprite(fzg);
        }
        else if (Global.classroomname == "sf")
        {
            swapbtnsprite(sf);

        }


    }
    void setactiv()
    {
        tp[0].SetActive(false);
        tp[1].SetActive(false);
        tp[2].SetActive(false);
    }

    void swapbtnsprite(Sprite[] sp)
    {
        // The loop runs over the sprite set, so btnlist needs at least as many images as the
        // chosen set has sprites.
        for (int i = 0; i < sp.Length; i++)
        {
            btnlist[i].sprite = sp[i];

        }

    }



}
