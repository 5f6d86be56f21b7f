/*
 * Moves one mole-style button up and down and scores hits. Update raises it from -330 to 0, holds
 * it while posy counts on as a timer, then lowers it to -340. There it resets and picks a new note
 * sprite through getrandomint. isdown counts once per cycle, scores through btndownmgr when the
 * shown note is PicOptions, and sends the button down at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class laoshubtnlist : MonoBehaviour {
    [SerializeField]
    GameObject btngmr;
    int PicOptions;
    [SerializeField]
    Sprite[] sparr;
    [SerializeField]
    Sprite[] mousestate;
    [SerializeField]
    private Image yinfu;
    [SerializeField]
    private int randomint;

    bool updown;

    int index;

      int picindex;

    bool hit;

    /// <summary>
    /// Serves as the vertical position and, while the button is up, as the hold timer.
    /// </summary>
    float posy=-330;

    void Start () {
        PicOptions = btngmr.GetComponent<btndownmgr>().PicOptions;
    }

   void OnEnable()
    {
        posy = -330;
    }
    void getpic()
    {
        picindex = btngmr.GetComponent<btndownmgr>().picindex;
    }

    public void isdown()
    {
       
        if (!hit)
        {
            // A hit during the hold resets posy, so the descent starts from 0.
            if (posy>=0)
            {
                posy = 0;
            }
            hit = true;
            updown = true;

            if (index == PicOptions)
            {
                btngmr.GetComponent<btndownmgr>().scoreadd();
                this.gameObject.GetComponent<Image>().sprite = mousestate[1];
                btngmr.GetComponent<btndownmgr>().randomint();                               
            }
            else
            {
                this.gameObject.GetComponent<Image>().sprite = mousestate[2];

            }
        }
    }


    void getrandomint()
    {
        Debug.Log(btngmr.GetComponent<btndownmgr>().randomindex);
        // Only the button whose randomint equals the manager's randomindex is sure to show the
        // target. Other buttons draw 0 to 23 and can match it by chance. sparr needs at least 24
        // sprites.
        if(btngmr.GetComponent<btndownmgr>().randomindex== randomint)
        {
            index = PicOptions;
        }
        else
        {
            index = Random.Range(0, 24);
        }
        yinfu.sprite = sparr[index];
    }
    

    // Update is called once per frame
    void Update () {
		if(!updown)
        {
            if (this.gameObject.GetComponent<RectTransform>().localPosition.y>=0  )
            {
                // At 120 per second the hold counts to 200, which takes about 1.7 seconds.
                posy += Time.deltaTime * 120;
                if(posy>=200)
                {
                    posy =0;
                    updown = true;
                }
            }
            else
            {
                
                // At 290 per second the rise from -330 takes about 1.1 seconds.
                posy += Time.deltaTime * 290;
                this.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, posy, 0);

            }
          

           
        }
        else
        {
          if (this.gameObject.GetComponent<RectTransform>().localPosition.y <= -340)
            {
                hit = false;
                updown = false;
                this.gameObject.GetComponent<Image>().sprite = mousestate[0];
                getrandomint();
            }
            else
            {
                posy -= Time.deltaTime * 290;
                this.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, posy, 0);

            }
           
        }

	}
}
