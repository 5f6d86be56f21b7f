/*
 * Backs an on-screen keyboard. Keys append their labels to the InputField, and delkey removes the
 * last character. The case button flips its own label between 大写 and 小写 and then rewrites every
 * letter label to match.
 */
using UnityEngine;
using UnityEngine.UI;
public class keyplayermgr : MonoBehaviour {
    [SerializeField]
    Text[] zimulist;
    [SerializeField]
    Text zimuswapbtn;


    public InputField inputt;
   
    public void swapbtnname()
    {
        if(zimuswapbtn.text=="大写")
        {
            zimuswapbtn.text = "小写";
        }
        else
        {
            zimuswapbtn.text = "大写";
        }
        swapzm();
    }
    public void swapzm()
    {
        // The label is read after swapbtnname flipped it. 大写 upper-cases every letter label, and
        // any other text lower-cases them.
        if(zimuswapbtn.text=="大写")
        {
            foreach (Text t in zimulist)
            {
                t.text = t.text.ToUpper();        
            }
              
        }
        else
        {
            foreach (Text t in zimulist)
            {
                t.text = t.text.ToLower();
            }
        }
    }
   
    public void setinputtext(string k)
    {

       
        inputt.text = inputt.text + k;
    }
    
    public void delkey()
    {
        // On empty text nothing is removed.
        if (inputt.text.Length > 0)
        {
            inputt.text = inputt.text.Substring(0, inputt.text.Length - 1);
        }
    }
}
