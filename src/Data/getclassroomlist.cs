/*
 * Rebuilds a list of class buttons each time the component is enabled. resetadd destroys the
 * buttons made before and then calls esloadclasslist. That method reads the class count from the
 * ES2 file classinfo.txt and, for each index whose stored username equals Global.techid, clones
 * the classbtn template under Contentnode. Each clone shows the class name and member count and
 * stores the index in ClassroomBtn.idx, so that class's tagged entries can be found again from the
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Data
{
    public class getclassroomlist : MonoBehaviour
    {
        [SerializeField]
        GameObject classbtn;
        [SerializeField]
        RectTransform Contentnode;


        void OnEnable()
        {
            resetadd();
        }


        //加载课程列表
        void esloadclasslist()
        {


            // Entries are keyed by an index prefix, so index 2 reads tags such as "2classname". A
            // count of 0 builds no buttons.
            int count = ES2.Load<int>("classinfo.txt?tag=classlistcount");

            for (int i = 0; i < count; i++)
            {
                string username = ES2.Load<string>("classinfo.txt?tag=" + i + "techInfousername");
                if (Global.techid == username)
                {
                    string classname = ES2.Load<string>("classinfo.txt?tag=" + i + "classname");
                    int classmblist = ES2.Load<int>("classinfo.txt?tag=" + i + "mmemberListCount");
                    Additem(i, classname, classmblist);
                }
            }


        }

        //生成班级列表
        void Additem(int index, string classname, int classmblist)
        {

            GameObject btnitem = GameObject.Instantiate(classbtn);
            btnitem.transform.SetParent(Contentnode, false);
            btnitem.SetActive(true);
            // The name is on the first line and the member count, in brackets, is on the second.
            btnitem.transform.Find("Text").GetComponent<Text>().text = classname + "\n (" + classmblist + "人)";
            btnitem.GetComponent<ClassroomBtn>().idx = index;
            addlist.Add(btnitem);
        }



        /// <summary>
        /// Holds only the clones made here, so resetadd never destroys the template itself.
        /// </summary>
        List<GameObject> addlist = new List<GameObject>();


        //重置
        void resetadd()
        {

            if (addlist.Count > 0)
            {

                for (int i = 0; i < addlist.Count; i++)
                {
                    GameObject.Destroy(addlist[i]);

                }

            }
            addlist.Clear();
            esloadclasslist();

        }




    }


}
