/*
 * Runs a three-step visual countdown. Once a second for three seconds it lowers a counter, shows
 * the matching sprite and plays a short scale tween. One second after the last step it dispatches
 * the countdown event and closes the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class AudioCountDown : RENRITIA.UILogic.UIBase
{

    [SerializeField]
    private Image img;

    [SerializeField]
    private Sprite[] splist;

    static TweenCallback rv;

    /// <summary>
    /// Decremented before it is used as an index, so splist is read at 2, 1 and then 0; it needs at
    /// least three sprites.
    /// </summary>
    int tpdown = 3; 

    private void Awake()
    {
        uiPanelDesc = "CountDown";
    }

    void Start()
    {
        tpdown = 3;
        StartCoroutine(startTime(3f));
    }

    System.Collections.IEnumerator startTime(float time)
    {
        while (time > 0)
        {
            yield return new WaitForSeconds(1);
            setsp();
            time = time - 1;
        }
        // The extra second lets the last sprite's tween finish before sendstart runs.
        Invoke("sendstart", 1f);
    }

    void setsp()
    {
        tpdown--;
        Debug.Log(tpdown);
        img.sprite = splist[tpdown];
        img.transform.DOScale(1, 0.2f).OnComplete(() => {
            img.transform.DOScale(1.01f, 0.5f).OnComplete(() => {
                img.transform.DOScale(0f, 0.3f).OnComplete(() => {
                });
            });
        });

    }

    void sendstart()
    {
        EventManager.instance.dispatchEvent(new CustomEventObj(CustomEventObj.countdown));
        OnBtnClose();
    }
}
