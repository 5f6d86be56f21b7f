/*
 * Panel whose oneset saves oneapp = 1, clears type, username and password in the ES2 file
 * userinfo.txt, and then closes.
 */
using RENRITIA.Framwork;

public class OneApp : RENRITIA.UILogic.UIBase
{
    void Awake()
    {
        uiPanelDesc = "OnePanel";
    }

    public void oneset()
    {
        ES2.Save(1, "userinfo.txt?tag=oneapp");
        ES2.Save(string.Empty, "userinfo.txt?tag=type");
        ES2.Save(string.Empty, "userinfo.txt?tag=username");
        ES2.Save(string.Empty, "userinfo.txt?tag=password");
        OnBtnClose();
    }
}
