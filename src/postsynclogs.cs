/*
 * Appends the current class to the sync log saved in tempjson.json. When Global.isclass is set,
 * Start parses Global.syncjson. Then addjson reads the saved file through LoadJson, copies every
 * stored class into a new array one slot longer, puts the first class from Global.syncjson in the
 * last slot, and writes the result back over the file. classinfo, member and syncList are the
 * serializable shapes JsonUtility reads and writes for this file.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;

public class postsynclogs : MonoBehaviour {

    syncList syncjs;

    string savejson;

    private void Start()
    {
        // Without Global.isclass set, neither the saved file nor Global.syncjson is touched.
        if (!Global.isclass)
        {
            return;
        }
        syncjs = JsonUtility.FromJson<syncList>(Global.syncjson);
        DateTime now = DateTime.Now;
        addjson();
    }

    private void addjson()
    {
        syncList fileload = LoadJson.LoadJsonFromFile();

        // A fresh syncList is built rather than editing the loaded one, and its syncType is set to
        // 1 whatever the stored value was.
        syncList writejson = new syncList();
        writejson.syncType = 1;

        // One extra slot holds the new class: with 3 stored classes the array has 4 entries, and
        // the new class goes in index 3.
        writejson.classlist = new classinfo[fileload.classlist.Length+1];

         for (int i = 0; i < fileload.classlist.Length; i++)
        {
            writejson.classlist[i] = new classinfo();
            writejson.classlist[i].classId = fileload.classlist[i].classId;
            writejson.classlist[i].className = fileload.classlist[i].className;

            writejson.classlist[i].institutionId = fileload.classlist[i].institutionId;
            writejson.classlist[i].lastLectureId = fileload.classlist[i].lastLectureId;
            writejson.classlist[i].productType = fileload.classlist[i].productType;
            writejson.classlist[i].techTime = fileload.classlist[i].techTime;
            // Members are copied one by one, and only userId is carried over.
            writejson.classlist[i].memberList = new member[fileload.classlist[i].memberList.Length];

            for (int j = 0; j < fileload.classlist[i].memberList.Length; j++)
            {
                writejson.classlist[i].memberList[j] = new member();
                writejson.classlist[i].memberList[j].userId = fileload.classlist[i].memberList[j].userId;
            }
        }


        writejson.classlist[fileload.classlist.Length] = new classinfo();
        // Only the first class in Global.syncjson is appended; any further classes there are not
        // copied.
        writejson.classlist[fileload.classlist.Length].classId = syncjs.classlist[0].classId;
        writejson.classlist[fileload.classlist.Length].className = syncjs.classlist[0].className;

        writejson.classlist[fileload.classlist.Length].institutionId = syncjs.classlist[0].institutionId;
        writejson.classlist[fileload.classlist.Length].lastLectureId = syncjs.classlist[0].lastLectureId;
        writejson.classlist[fileload.classlist.Length].productType = syncjs.classlist[0].productType;
        writejson.classlist[fileload.classlist.Length].techTime = syncjs.classlist[0].techTime;
        writejson.classlist[fileload.classlist.Length].memberList = new member[syncjs.classlist[0].memberList.Length];

        for (int j = 0; j < syncjs.classlist[0].memberList.Length; j++)
        {
            writejson.classlist[fileload.classlist.Length].memberList[j] = new member();
            writejson.classlist[fileload.classlist.Length].memberList[j].userId = syncjs.classlist[0].memberList[j].userId;
        }

        SaveJson(writejson);
    }

    /// <summary>
    /// Serializes with JsonUtility and replaces the whole file, so the file holds the complete list
    /// rather than only the new class.
    /// </summary>
    public void SaveJson(syncList js)
    {
        string jsonString = JsonUtility.ToJson(js);

        string filePath = Application.dataPath + "/Resources/" + "tempjson.json";
        File.WriteAllText(filePath, jsonString, Encoding.UTF8);
    }
}

[System.Serializable]
public class classinfo
{
    public int classId;
    public string className;
    public int institutionId;
    public int lastLectureId;
    public int techTime;
    public int productType;
    public member[] memberList;

    /// <summary>
    /// A new class gets productType 1, with every other number 0 and memberList left null until
    /// assigned.
    /// </summary>
    public classinfo()
    {
        classId = 0;
        className = string.Empty;
        institutionId = 0;
        lastLectureId = 0;
        techTime = 0;
        productType = 1;
    }
}

[System.Serializable]
public class member
{
    public string userId;
    public member()
    {
        userId = string.Empty;
    }
}
[System.Serializable]
public class syncList
{
    public int syncType;
    public classinfo[] classlist;
}
