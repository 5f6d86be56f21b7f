/*
 * Drives one course cell in a scrolled list. Given a cell index, it reads that course's entry from
 * the selected volume of UserData.courselistjsondata, picks a lock sprite from course_status and
 * downloads the cover into the background image. On press it either shows a purchase tip for a
 * locked course, or records the course's video URL, file name and title in Default_C, fills
 * UserData.downloadlist with the file URL followed by the non-empty audio URLs, and opens the
 * download panel. The index and lock state set by ScrollCellIndex are what OnBtnDown later reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class ScrollIndexCallbacklvbtn: MonoBehaviour
{

    [SerializeField]
    private Image bgimg, lockimg;
    [SerializeField]
    private Sprite[] locksp;

    private int index, lockint;
    private string file_url, vedio_url, url;

    private static Action wv;

    private void ScrollCellIndex(int idx)
    {
        index = idx;
        lockint = (int)RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][idx]["course_status"];
        // Status values start at 1 here: status 1 picks locksp[0], so locksp needs as many sprites
        // as the highest status value.
        lockimg.sprite = locksp[lockint - 1];
        url = RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][idx]["course_cover"].ToString();
        loadimgdown(() =>
        {
        });
    }

    public void loadimgdown(Action OnFinish)
    {
        DMImgLoad.AsyncImageDownload asyncDownloadImg = DMImgLoad.AsyncImageDownload.CreateSingleton(url);
        // This copy stays fixed for the callback, while the url field changes whenever
        // ScrollCellIndex runs again for this cell.
        string wanted = url;
        asyncDownloadImg.SetAsyncImage((arg) =>
        {
            // A cell given another course meanwhile keeps that course's cover.
            if (wanted != url)
                return;
            Texture2D tex = arg.texture;
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            bgimg.sprite = sprite;
            OnFinish();
        });
    }

    public void OnBtnDown()
    {
        // Statuses of 3 or more count as locked and stop here, before any shared state is changed.
        if (lockint >= 3)
        {
            RENRITIA.UILogic.Singleton<RENRITIA.UILogic.UILogicMgr>.Instance.ShowTip("请到示例课堂小程序购买解锁！", 1);
            return;
        }
        RENRITIA.Common.Default_C.vediourl = RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][index]["video_url"].ToString();
        RENRITIA.Common.Default_C.coursefilename = RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][index]["file_name"].ToString();
        // The list is cleared first so it holds only this course: the file URL at position zero,
        // then the audio URLs in order.
        RENRITIA.Common.UserData.downloadlist.Clear();
        RENRITIA.Common.UserData.downloadlist.Add(RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][index]["file_url"].ToString());
        Debug.Log(RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][index]["file_url"].ToString());
        // Any exception while reading audio_url is caught and logged, and the list keeps the
        // entries already added.
        try
        {
            for (int i = 0; i < RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][index]["audio_url"].Count; i++)
            {
                // Empty audio entries are skipped, so the download list gets no blank URLs.
                if (RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][index]["audio_url"][i].ToString().Length > 0)
                {
                    RENRITIA.Common.UserData.downloadlist.Add(RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][index]["audio_url"][i].ToString());
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("为0");
        }

        RENRITIA.UILogic.Singleton<RENRITIA.UILogic.UILogicMgr>.Instance.OpenUI("DownloadPanel");
        // jlcoursestr is assigned only after OpenUI returns.
        RENRITIA.Common.Default_C.jlcoursestr = RENRITIA.Common.UserData.courselistjsondata[RENRITIA.Common.Default_C.coursevolume]["courses"][index]["course_name"].ToString();
        Debug.Log(RENRITIA.Common.Default_C.coursefilename);
    }
}
