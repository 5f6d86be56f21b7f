/*
 * On startup, switches the screen to the last entry of Screen.resolutions, in full-screen mode.
 */
using UnityEngine;

// 设置分辨率

public class SetResolution : MonoBehaviour
{
    private void Awake()
    {
        Resolution[] resolutions = Screen.resolutions;     // 获取可设置的分辨率
        Screen.SetResolution(resolutions[resolutions.Length-1].width, resolutions[resolutions.Length-1].height, true);    // 把分辨率改为可选的最后一个
        Screen.fullScreen = true;
    }
}
