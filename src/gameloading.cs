/*
 * Shows scene-loading progress on this object's Image fill and text. Start empties the bar, starts
 * loadscene and starts the server through ServerHUD on Manager_Network. The coroutine loads the
 * scene picked by Global.classroomname with activation held back. It raises the shown percentage
 * one step per frame toward the reported progress, then fills to 100% and lets the scene switch.
 */
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;


public class gameloading : MonoBehaviour
{
    AsyncOperation asy;
    AsyncOperation op;
    [SerializeField]
    Text text;



    void Start()
    {
        this.gameObject.GetComponent<Image>().fillAmount = 0;

        StartCoroutine(loadscene());
        GameObject.Find("Manager_Network").GetComponent<ServerHUD>().StartServerCustom();
    }


    IEnumerator loadscene()
    {

        int displayProgress = 0;
        int toProgress = 0;

        // Each course type (CourseBtn) and the guzheng has its scene; any other name leaves op null.
        if (Global.classroomname == "ykll")
        {
            op = SceneManager.LoadSceneAsync("Lobby_Game");

        }
        else if (Global.classroomname == "gz")
        {
            op = SceneManager.LoadSceneAsync("guzheng");
        }
        else if (Global.classroomname == "fzg")
        {
            op = SceneManager.LoadSceneAsync("feizhougu");


        }
        else if (Global.classroomname == "sfq")
        {
            op = SceneManager.LoadSceneAsync("sfq");
        }
        else if (Global.classroomname == "gomp4")
        {
            op = SceneManager.LoadSceneAsync("gomp4");
        }


        op.allowSceneActivation = false;//加载完L？是否立即跳{

        // While activation is held, progress stops at 0.9, so this loop ends there and not at 1.
        while (op.progress < 0.9f)
        {
            toProgress = (int)(op.progress * 100);
            // Moving one percent per frame smooths jumps: a jump from 30 to 60 is shown over 30
            // frames.
            while (displayProgress < toProgress)
            {
                displayProgress += 1;
                this.gameObject.GetComponent<Image>().fillAmount = displayProgress / 100f;
                this.text.text = displayProgress.ToString() + "%";
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
        }

        // The last stretch, from about 90 to 100, takes about ten more frames before activation.
        toProgress = 100;
        while (displayProgress < toProgress)
        {
            displayProgress += 1;
            this.gameObject.GetComponent<Image>().fillAmount = displayProgress / 100f;
            this.text.text = displayProgress.ToString() + "%";
            yield return new WaitForEndOfFrame();
        }

        op.allowSceneActivation = true;//激活跳转场景的文

    }

}
