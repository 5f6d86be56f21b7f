using System.Diagnostics;
using UnityEngine;

public class openppt : MonoBehaviour
{

    public void PPt()
    {
        // Both paths are fixed Windows paths, so this works only where those files exist.
        Process.Start("C:\\Program Files (x86)\\Microsoft Office\\Office14\\PPTVIEW.EXE", "H:\\迅雷下载\\pptdemo\\pptdemo\\课件ppt.pptx");
    }


    // Update is called once per frame
    void Update()
    {
    }
}
