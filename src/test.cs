/*
 * Builds a sample syncList of two classes, each with two members and filled with its loop index,
 * and logs its JsonUtility text at start.
 */
using UnityEngine;

public class test : MonoBehaviour {

    syncList synclist;

    private void Start()
    {
        synclist = new syncList();
        synclist.syncType = 1;

        synclist.classlist = new classinfo[2];
        for (int i = 0; i < 2; i++)
        {
            synclist.classlist[i] = new classinfo();
            synclist.classlist[i].classId = i;
            synclist.classlist[i].className = i.ToString();

            synclist.classlist[i].institutionId = i;
            synclist.classlist[i].lastLectureId = i;
            // productType is overwritten with the index, so class 0 has 0 instead of the
            // constructor default of 1.
            synclist.classlist[i].productType = i;
            synclist.classlist[i].techTime = i;
            synclist.classlist[i].memberList = new member[2];

            for (int j = 0; j < 2; j++)
            {
                synclist.classlist[i].memberList[j] = new member();
                // The member ids are "0" and "1" in both classes.
                synclist.classlist[i].memberList[j].userId = j.ToString();
            }
        }
        Debug.Log(JsonUtility.ToJson(synclist));
    }
}
