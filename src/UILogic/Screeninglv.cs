/*
 * Shows the course buttons for one volume of the current classroom and opens the chosen course.
 * loades2 reads the volume counts and up to three volumes' course-name arrays from the ES2 store
 * into this object and DataMgr; settb needs volumecoursecount, so loading must come first, and
 * because loades2 has no yield before its yield break, StartCoroutine runs it to the end at once.
 * settb copies the chosen volume's names into DataMgr.tempclassname, records Global.volumeId and
 * resizes the scroll list. btnindex builds the course file name read by the course scene and loads
 * the GameLoading scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using RENRITIA.Framwork;

namespace UILogic
{
    public class Screeninglv : MonoBehaviour
    {
        [SerializeField] private Text tbtext;
        [SerializeField] private GameObject lv;

        [SerializeField] private GameObject bjtab;//班级tab

        [SerializeField] private Text classnametab;//班级名称tab

        [SerializeField] private GameObject tab;//设为教学报告tab
        

        [SerializeField] private Sprite dl1, dl2;


        [SerializeField] private LoopVerticalScrollRect loopvs;

        [SerializeField] private Image[] csbtnlist;

        [SerializeField] private Sprite[] splist;//按钮


        GameObject[] btnlist;

        private int volumemaxcount;//分册数量

        private int[] volumecoursecount;//课程数量

        private string[] volumename;

        int cindex;//分册volume index

        /// <summary>
        /// OnEnable runs before Start; with Global.isclassback at 0 the volume chosen inside
        /// loades2 is replaced by volume 0.
        /// </summary>
        private void OnEnable()
        {
            swapsp();
            StartCoroutine(loades2());
            if (Global.isclass)
            {
                classnametab.text = Global.className;
                bjtab.SetActive(true);
                tab.SetActive(true);
            }
            else
            {
                bjtab.SetActive(false);
                tab.SetActive(false);
            }
            //课程按钮处理
            if (Global.isclassback == 0)
            {
                cindex = 0;
                settb(0);
            }
        }

        /// <summary>
        /// splist holds three sprites per classroom, 0 to 2 for "ykll", 3 to 5 for "fzg" and 6 to 8
        /// for "yyjc"; any other name leaves the button sprites as they were.
        /// </summary>
        void swapsp()
        {
            Debug.Log(Global.classroomname);
            if (Global.classroomname == "ykll")
            {
                for (int i = 0; i < 3; i++)
                {
                    csbtnlist[i].sprite = splist[i];
                }

            }
            if (Global.classroomname == "fzg")
            {
                for (int i = 0; i < 3; i++)
                {
                    csbtnlist[i].sprite = splist[i + 3];
                }
            }
            if (Global.classroomname == "yyjc")
            {
                for (int i = 0; i < 3; i++)
                {
                    csbtnlist[i].sprite = splist[i + 6];
                }
            }
        }

        private void OnDisable()
        {
            bjtab.SetActive(false);
            tab.SetActive(false);
        }

        /// <summary>
        /// Global.isclassback is 1 after FZGplaygamemgr.backmian; the volume stored in
        /// Global.volumeId is then restored and the flag reset to 0.
        /// </summary>
        void Start()
        {
            if (Global.isclassback == 1)
            {
                cindex = Global.volumeId;
                settb(cindex);
                Global.isclassback = 0;
            }

            btnlist = new GameObject[24];
            StartCoroutine(loades2());
            cindex = Global.volumeId;
            settb(cindex);
        }
        /// <summary>
        /// Keys join the classroom name and a suffix under one file, so classroomname "fzg" reads
        /// tag "fzgvolumemaxcount"; the Exists check only writes a log line.
        /// </summary>
        IEnumerator loades2()
        {
            Debug.Log("LocalVersionManager.txt?tag=" + Global.classroomname + "volumename");

            if (ES2.Exists("LocalVersionManager.txt?tag=" + Global.classroomname + "volumename"))
            { Debug.Log("yes"); }

            volumemaxcount = ES2.Load<int>("LocalVersionManager.txt?tag=" + Global.classroomname + "volumemaxcount");
            volumecoursecount = ES2.LoadArray<int>("LocalVersionManager.txt?tag=" + Global.classroomname + "volumecoursecount");
            volumename = ES2.LoadArray<string>("LocalVersionManager.txt?tag=" + Global.classroomname + "volumename");
            ISingleton<Data.DataMgr>.Instance.c1classname = ES2.LoadArray<string>("LocalVersionManager.txt?tag=" + Global.classroomname + "volume1classname");
            ISingleton<Data.DataMgr>.Instance.c2classname = ES2.LoadArray<string>("LocalVersionManager.txt?tag=" + Global.classroomname + "volume2classname");
            ISingleton<Data.DataMgr>.Instance.c3classname = ES2.LoadArray<string>("LocalVersionManager.txt?tag=" + Global.classroomname + "volume3classname");
         
            Debug.Log(ISingleton<Data.DataMgr>.Instance.c1classname);
            cindex = Global.volumeId;
            settb(cindex);
            yield break;
        }

        /// <summary>
        /// Any index other than 0, 1 or 2 leaves tempclassname unchanged but still reads
        /// volumecoursecount[index] and stores the index as Global.volumeId.
        /// </summary>
        public void settb(int index)
        {
            loopvs.ClearCells();

            switch (index)
            {
                case 0:
                    ISingleton<Data.DataMgr>.Instance.tempclassname = ISingleton<Data.DataMgr>.Instance.c1classname;
                    break;
                case 1:
                    ISingleton<Data.DataMgr>.Instance.tempclassname = ISingleton<Data.DataMgr>.Instance.c2classname;
                    break;
                case 2:
                    ISingleton<Data.DataMgr>.Instance.tempclassname = ISingleton<Data.DataMgr>.Instance.c3classname;
                    break;
            }
            Global.volumeId = index;
            StartCoroutine(setbtnactiv(volumecoursecount[index]));
        }

        /// <summary>
        /// Setting totalCount to zero and refreshing first drops the previous volume's cells before
        /// the new count is applied.
        /// </summary>
        IEnumerator setbtnactiv(int count)
        {
            Debug.Log(count);

            loopvs.totalCount = 0;
            loopvs.RefreshCells();
            loopvs.totalCount = count;
            yield break;
        }

        /// <summary>
        /// Example: classroom "fzg", volumeId 0 and btnindex 2 give the file
        /// "fzgvolume1course2.txt", with the volume one-based in the name, and in class mode the
        /// PlayerPrefs key "fzgv0c1" set to 1, since the key uses course - 1.
        /// </summary>
        public void btnindex(int btnindex)
        {
            Global.course = btnindex;
            RENRITIA.Common.Default_C.coursefilename = Global.classroomname + "volume" + (Global.volumeId + 1) + "course" + btnindex + ".txt";
            if (Global.isclass)
            {
                PlayerPrefs.SetInt(Global.classroomname + "v" + Global.volumeId + "c" + (Global.course - 1), 1);
            }
            SceneManager.LoadScene("GameLoading");
        }

    }
}
