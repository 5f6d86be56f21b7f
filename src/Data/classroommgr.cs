/*
 * Keeps a background-music on/off setting in PlayerPrefs under "BGMC", where 1 means on and 0
 * means off. The button sprite, the AudioSource on this GameObject and the mcimg object all follow
 * that setting. Start applies the stored value, and BGaudio flips it and applies the new value.
 * logout sets a static login flag in Default_C before it loads the Login scene, and delall calls
 * ES2.DeleteDefaultFolder.
 */
using RENRITIA.UILogic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RENRITIA.Common;
using RenderHeads.Media.AVProVideo;

namespace Data
{
    public class classroomMgr : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] bplist;

        [SerializeField]
        private Sprite bgmcplay;

        [SerializeField]
        private Sprite bgmcstop;

        [SerializeField]
        private Image mcbtn;

        [SerializeField]
        private Text toptext;

        [SerializeField]
        private GameObject mcimg;

        private bool isbool;

        private void Start()
        {
            // On first launch no key exists yet, so music starts switched on.
            if (!PlayerPrefs.HasKey("BGMC"))
            {
                PlayerPrefs.SetInt("BGMC", 1);
            }
            if (PlayerPrefs.GetInt("BGMC") == 1)
            {
                mcbtn.sprite = bgmcplay;
                // Needs an AudioSource on this same GameObject, because GetComponent returns null
                // without one.
                gameObject.transform.GetComponent<AudioSource>().enabled = true;
                mcimg.SetActive(true);
            }
            else
            {
                mcbtn.sprite = bgmcstop;
                gameObject.transform.GetComponent<AudioSource>().enabled = false;
                mcimg.SetActive(false);
            }
        }

        public void logout()
        {
            Singleton<UILogicMgr>.Instance.OnUserLogPostRequest("注销", "注销");
            // Static fields survive SceneManager.LoadScene, so the Login scene can read this flag.
            Default_C.OneLogin = true;
            SceneManager.LoadScene("Login");

        }

        public void delall() 
        {
            ES2.DeleteDefaultFolder();
        }

        

        public void BGaudio()
        {
            // Only a stored 0 switches music on here, and any other stored value is treated as on
            // and switched off.
            if (PlayerPrefs.GetInt("BGMC") == 0)
            {
                PlayerPrefs.SetInt("BGMC", 1);
                mcbtn.sprite = bgmcplay;
                gameObject.transform.GetComponent<AudioSource>().enabled = true;
                mcimg.SetActive(true);
            }
            else
            {
                PlayerPrefs.SetInt("BGMC", 0);
                mcbtn.sprite = bgmcstop;
                gameObject.transform.GetComponent<AudioSource>().enabled = false;
                mcimg.SetActive(false);
            }
        }

        
    }
}
