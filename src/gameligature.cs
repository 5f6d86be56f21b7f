/*
 * Runs a pair-matching round on twelve image buttons. reset reorders three sprite sets, picks two
 * of them and puts six sprites of each into slots 0–5 and 6–11. It then deals the slots onto the
 * buttons in shuffled order and names each button after its slot. btndown holds the first tap and
 * passes the second to swp, where slots k and k+6 form a pair. Each match draws the slider between
 * the two buttons, and the sixth match ends the round.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class gameligature : MonoBehaviour
{
    // 按钮列表
    [SerializeField]
    Image[] btnlist;
    // 完成提示
    [SerializeField]
    GameObject overbtn;



    // 音符组
    private int[] ls = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };


    // 音符组1
    [SerializeField]
    Sprite[] sp1;
    // 音符组2
    [SerializeField]
    Sprite[] sp2;
    // 音符组3
    [SerializeField]
    Sprite[] sp3;
    /// <summary>
    /// mc[0] plays on a first tap, mc[1] on a match, mc[2] on a miss and mc[3] when every pair is
    /// found.
    /// </summary>
    [SerializeField]
    AudioClip[] mc;
    [SerializeField]
    GameObject slider;
    [SerializeField]
    Text score;

    /// <summary>
    /// Order applied to the first eight sprites of each set. Shuffle mode 2 replaces it.
    /// </summary>
    private int[] splst = { 0, 1, 2, 3, 4, 5, 6, 7 };



    //总音符集
    Sprite[] spall = new Sprite[12];


    /// <summary>
    /// Static, so the held taps are shared by every instance of this component.
    /// </summary>
    private static GameObject down1;
    private static GameObject down2;
    /// <summary>
    /// Matched pairs so far. It is also the shown score, and six completes the round.
    /// </summary>
    int gover;
    void Start()
    {
        reset();
    }

    //重置
    public void reset()
    {

        score.text = "0";
        overbtn.SetActive(false);
        gover = 0;
        down1 = null;
        down2 = null;

        for (int i = 0; i < btnlist.Length; i++)
        {
            btnlist[i].GetComponent<Animator>().SetBool("over", false);
        }

        // Shuffling before randomsp makes the first six sprites of each set a random six of its
        // first eight.
        shuffle(splst, 2);
        randomsp();

        // The integer Range excludes its upper bound, so random is 1, 2 or 3, and each value picks
        // one pair of sets.
        int random = UnityEngine.Random.Range(1, 4);
        Debug.Log("random" + random);
        switch (random)
        {
            case 1:
                spadd(sp1, sp2);
                break;

            case 2:
                spadd(sp1, sp3);

                break;

            case 3:
                spadd(sp2, sp3);
                break;

        }




    }

    void randomsp()
    {
        Sprite[] listtmp = new Sprite[8];
        Sprite[] listtmp2 = new Sprite[8];
        Sprite[] listtmp3 = new Sprite[8];

        // Reading into temporary arrays first keeps later reads from seeing slots that were
        // already rewritten. Each set needs at least eight sprites.
        for (int i = 0; i < splst.Length; i++)
        {
            listtmp[i] = sp1[splst[i]];
            listtmp2[i] = sp2[splst[i]];
            listtmp3[i] = sp3[splst[i]];
        }

        for (int i = 0; i < splst.Length; i++)
        {
            sp1[i] = listtmp[i];
            sp2[i] = listtmp2[i];
            sp3[i] = listtmp3[i];
        }
    }



    void spadd(Sprite[] p1, Sprite[] p2)
    {
        for (int i = 0; i < 12; i++)
        {

            // For example, i = 8 takes p2[2], the partner of slot 2, which holds p1[2].
            if (i <= 5)
            {
                spall[i] = p1[i];
            }
            else
            {
                spall[i] = p2[i - 6];
            }


        }
        shuffle(ls, 1);
        setsprite();
    }

    //随机生成数组
    public void shuffle(int[] inarr, int a)
    {

        List<int> rl = new List<int>(inarr);

        int minPosition = 0;
        int maxPosition = rl.Count - 1;
        // Fisher–Yates on a copy: for twelve items i runs from 11 down to 1, and each step swaps
        // with a random index from 0 to i.
        for (int i = maxPosition; i > minPosition; i--)
        {
            int randomIndex = UnityEngine.Random.Range(minPosition, i + 1);
            int temp = rl[i];
            rl[i] = rl[randomIndex];
            rl[randomIndex] = temp;
        }
        // Mode 1 replaces ls and any other value replaces splst. The passed array itself is not
        // changed.
        if (a == 1)
        {
            ls = rl.ToArray();
        }
        else
        {
            splst = rl.ToArray();
        }

    }


    void setsprite()
    {
        for (int i = 0; i < 12; i++)
        {

            // The name carries the slot number so that swp can read it back with int.Parse.
            btnlist[i].sprite = spall[ls[i]];
            btnlist[i].name = ls[i].ToString();
        }
    }

    public void btndown(GameObject btn)
    {
        if (down1 == null)
        {
            down1 = btn;
            this.gameObject.GetComponent<AudioSource>().PlayOneShot(mc[0]);
        }
        else
        {
            down2 = btn;
            swp();
        }
        // The score is set after swp, so a match just made is already counted.
        score.text = gover.ToString();
    }

    public void swp()
    {
        int d1 = int.Parse(down1.name);
        int d2 = int.Parse(down2.name);
        // Both branches test that the slots differ by exactly 6. Slots 3 and 9 match, slots 3 and
        // 4 do not, and the same button tapped twice never matches.
        if (d1 < d2)
        {
            if (d2 - 6 == d1)
            {
                setslider();
                down1.GetComponent<Animator>().SetBool("over", true);
                down2.GetComponent<Animator>().SetBool("over", true);
                down2 = null;
                down1 = null;
                gover++;
                this.gameObject.GetComponent<AudioSource>().PlayOneShot(mc[1]);
                if (gover >= 6)
                {
                    overbtn.SetActive(true);
                    this.gameObject.GetComponent<AudioSource>().PlayOneShot(mc[3]);
                }
            }
            else
            {
                down2 = null;
                down1 = null;
                this.gameObject.GetComponent<AudioSource>().PlayOneShot(mc[2]);
            }
        }
        else
        {
            if (d1 - 6 == d2)
            {
                setslider();
                down1.GetComponent<Animator>().SetBool("over", true);
                down2.GetComponent<Animator>().SetBool("over", true);
                down2 = null;
                down1 = null;
                gover++;
                this.gameObject.GetComponent<AudioSource>().PlayOneShot(mc[1]);
                if (gover >= 6)
                {
                    overbtn.SetActive(true);
                    this.gameObject.GetComponent<AudioSource>().PlayOneShot(mc[3]);
                }
            }
            else
            {
                down2 = null;
                down1 = null;
                this.gameObject.GetComponent<AudioSource>().PlayOneShot(mc[2]);
            }
        }
    }

    private void setslider()
    {
        // The length follows the world distance between the buttons, scaled by 8. The height is
        // fixed at 32.
        float dis = Vector3.Distance(down1.transform.position, down2.transform.position);
        slider.GetComponent<RectTransform>().sizeDelta = new Vector2(dis * 8, 32);

        Vector3 center = Vector3.Lerp(down1.transform.position, down2.transform.position, 0.5f);
        slider.transform.position = center;

        // The angle points from the midpoint to the second button: straight right gives 0 degrees
        // and straight up gives 90.
        Vector3 diff = down2.transform.position - slider.transform.position;
        diff.Normalize();
        float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        slider.transform.rotation = Quaternion.Euler(0f, 0f, rot_z);
        slider.SetActive(true);
    }
}
