/*
 * Course tile. On Start it downloads two images into its Image components: cover_path into img and
 * name_backgroud into bgimg. When pressed, it writes a course type and ctid into Default_C and
 * then asks the MainMgr on topmain for the course list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DMImgLoad;
using RENRITIA.Common;
using RENRITIA.UILogic;

public class CourseBtn : MonoBehaviour {

    [SerializeField]
    private Image bgimg;

    [SerializeField]
    private Image img;

    public string idx;

    public string name;

    public string cover_path;

    public string name_backgroud;

    public GameObject topmain;

    // Use this for initialization
    void Start()
    {
        loadimgdown(delegate () { });
        loadimgdownBG(delegate () { });
    }
    public void loadimgdownBG(System.Action OnFinish)
    {
        // Each downloaded texture becomes a sprite that covers the whole texture, with its pivot
        // at the bottom-left (0,0). OnFinish runs only after the sprite has been assigned.
        AsyncImageDownload download = AsyncImageDownload.CreateSingleton(name_backgroud);
        download.SetAsyncImage(delegate (WWW arg)
        {
            Texture2D tex = arg.texture;
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            bgimg.sprite = sprite;
            OnFinish();
        });
    }
    public void loadimgdown(System.Action OnFinish)
    {
        AsyncImageDownload download = AsyncImageDownload.CreateSingleton(cover_path);
        download.SetAsyncImage((arg) => {
            Texture2D tex = arg.texture;
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            img.sprite = sprite;
            OnFinish();
        });
    }
    //课程链接
    public void coursebtndown()
    {

        // Any name that matches none of the three listed cases falls through to gomp4.
        switch (name)
        {
            case "尤克里里":
                Default_C.coursetype = "ykll";
                break;
            case "非洲鼓":
                Default_C.coursetype = "fzg";
                break;
            case "手风琴":
                Default_C.coursetype = "sfq";
                break;
            default:
                Default_C.coursetype = "gomp4";
                break;
        }
        // Both coursetype and ctid are set before getcourserlist is called, so the shared values
        // are already in place when that call runs.
        Default_C.ctid =idx;
        
        topmain.GetComponent<MainMgr>().getcourserlist();
    }
}
