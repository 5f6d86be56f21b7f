/*
 * Shows a row of indicator images: reset turns on the first count entries, and each cd call hides
 * the first still-active one in array order.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class countdown : MonoBehaviour {
    [SerializeField] GameObject[] imglist;
    public void cd()
    {
        foreach (GameObject i in imglist)
        {
            if (i.activeSelf)
            {
                i.SetActive(false);
                break;
            }
        }
    }
    public void reset(int count)
    {
        foreach (GameObject i in imglist)
        {
            i.SetActive(false);
        }
        // count must not exceed imglist.Length.
        for (int c=0;c< count; c++)
        {
            imglist[c].SetActive(true);
        }
    }
}
