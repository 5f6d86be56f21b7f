/*
 * On Start, builds 60 JSON strings from a qpsd value, ten for each hvalue from 0 to 5, each with
 * the same position and strings, and saves the array with ES2 under tag "list" in myFile.txt.
 */
using UnityEngine;

public class test1 : MonoBehaviour
{
    string[] strlist;
    private void Start()
    {
        strlist = new string[60];
        int index = 0;
        // Declared without new and then filled field by field, so qpsd is a struct.
        qpsd a;
        for (int i = 0; i < 6; i++)
        {
            for (int z = 0; z < 10; z++)
            {
                a.hvalue = i;
                a.pos = new Vector3(-300, -120, 0);
                a.blesendvalue="abc";
                a.blebackvalue= new string[] { "e", "f", "g" };
                strlist[index]= JsonUtility.ToJson(a);
                index++;
            }
        }

        ES2.Save(strlist, "myFile.txt?tag=list");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
