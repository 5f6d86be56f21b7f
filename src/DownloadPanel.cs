using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RENRITIA.Common;

/// <summary>
/// Downloads the course file and its audio (UserData.downloadlist) into persistentDataPath, then
/// opens the classroom through the GameLoading scene.
/// </summary>
public class DownloadPanel : RENRITIA.UILogic.UIBase
{
    [SerializeField]
    private Text progresstext;

    private void Awake()
    {
        uiPanelDesc = "DownloadPanel";
    }

    void Start()
    {
        StartCoroutine(download());
    }

    IEnumerator download()
    {
        int count = UserData.downloadlist.Count;
        for (int i = 0; i < count; i++)
        {
            string url = UserData.downloadlist[i];
            Debug.Log(url);
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                setprogress((i + www.progress) / count);
                yield return null;
            }
            // Saved under the URL's file name, which the lesson screens load it by (file_name).
            string filename = Path.GetFileName(new System.Uri(url).LocalPath);
            File.WriteAllBytes(Application.persistentDataPath + "/" + filename, www.bytes);
            // The audio follows the course file; the sing-along screen (menuTY) plays it.
            if (i > 0)
            {
                Default_C.tyaudiofilename = filename;
            }
            setprogress((i + 1f) / count);
        }
        Global.classroomname = Default_C.coursetype;
        SceneManager.LoadScene("GameLoading");
    }

    void setprogress(float value)
    {
        progresstext.text = ((int)(value * 100)).ToString() + "%";
    }
}
