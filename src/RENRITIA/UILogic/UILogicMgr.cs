/*
 * Manages UI panels loaded as prefabs from Resources/Prefabs/UI. OpenUI instantiates a prefab by
 * name under MainCanvas, records it in a name-to-object map and scales it in. CloseUI scales a
 * panel out, then destroys it and drops it from the map. Init is run lazily by the public entry
 * points; it finds MainCanvas and makes the empty map. The UIBase hooks are called around the
 * tweens. A single tip object is shown and hidden with scale tweens, and the class also posts user
 * log entries and switches to the Login scene.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using BestHTTP;
using RENRITIA.Common;
using LitJson;
using UnityEngine.SceneManagement;
namespace RENRITIA.UILogic
{
    /// <summary>
    ///  UI管理器，管理UI的创建 关闭等
    /// </summary>
    public class UILogicMgr : Singleton<UILogicMgr>
    {

        /// <summary>
        /// Becomes true only in OpenUI. Until then ShowTip, HideTip and CloseUI rerun Init, whose
        /// new map replaces one that is still empty.
        /// </summary>
        bool isInit = false;

        GameObject tips = null;
        public GameObject MainCanvas;

        private Dictionary<string, GameObject> CurOpenUI;
        /// <summary>
        /// Relative to a Resources folder, e.g. OpenUI("AudioPanel") loads "Prefabs/UI/AudioPanel".
        /// </summary>
        public static string PATH_UI_PANEL = "Prefabs/UI/";

        public UILogicMgr()
        {
        }

        //显示Tips
        public void ShowTip(string content, float time = 1f)
        {
            if (!isInit)
            {
                Init();
            }
            // One tip object lives at a time; HideTip destroys it, so the next ShowTip
            // instantiates it again.
            if (tips == null)
            {
                tips = InitGameObject(PATH_UI_PANEL + "Tips");
                tips.transform.SetParent(MainCanvas.transform, false);
            }
            tips.SetActive(true);
            Text text = tips.GetComponentInChildren<Text>();
            text.text = content;

            // Grows in over 0.2 s, then a 1 s tween to 1.01 acts as a hold before HideTip, so a
            // tip shows for about 1.2 s.
            // A tip still on screen drops its tweens, so its HideTip does not end this one early.
            tips.transform.DOKill();
            tips.transform.localScale = Vector3.zero;

            tips.transform.DOScale(1, 0.2f).OnComplete(()=> 
            { 
                tips.transform.DOScale(1.01f, 1f).OnComplete(() => {

                    HideTip();

                }).SetEase(DG.Tweening.Ease.InOutQuad);
            }).SetEase(DG.Tweening.Ease.InOutQuad);
        }

        public void HideTip()
        {
            if (!isInit)
            {
                Init();
            }
            if (tips == null)
                return;
            // Snaps to full size, then shrinks to 0 in 0.01 s before destroying the tip and
            // clearing the field for the next ShowTip.
            tips.transform.localScale = Vector3.one;

            tips.transform.DOScale(0,0.01f).OnComplete(()=> 
            {
                Destroy(tips);
                tips = null;
            });
        }
        /// <summary>
        /// 打开UI
        /// </summary>
        /// <param name="uiPanel">UI面板名称</param>
        /// <param name="args">需要带进来的相关参数</param>
        public UIBase OpenUI(string uiPanel, params object[] args)
        {
            if (!isInit)
            {
                Init();
            }

            isInit = true;
            //1.判断UI是否已经打开
            UIBase uibase = null;
            GameObject panel;
            CurOpenUI.TryGetValue(uiPanel, out panel);
            // A name already in the map skips creation, so uibase stays null and the caller gets
            // null rather than the open panel.
            if (panel == null)
            {
                //2.还没有打开就初始化
                panel = InitGameObject(PATH_UI_PANEL + uiPanel);
                if (panel == null)
                {
                    Debug.LogWarning("The UI Panel Not Found");
                    return null;
                }
                panel.transform.SetParent(MainCanvas.transform, false);

                //3.记录打开面板
                CurOpenUI.Add(uiPanel, panel);

                //4.调用OnOpenBegin（）方法
                uibase = panel.GetComponent<UIBase>();
                // params makes args an empty array when no arguments are given, so OnOpenBegin is
                // skipped only when null is passed explicitly.
                if (args != null)
                {
                    uibase.OnOpenBegin(args);
                }
                //5.展开动画
                ShowUI(panel, () =>
                {
                    //6.调用OnOpenEnd（）方法
                    uibase.OnOpenEnd();
                });
            }
            return uibase;
        }

        /// <summary>
        /// 关闭UI
        /// </summary>
        /// <param name="panel"></param>
        public void CloseUI(UIBase panel)
        {
            UIBase uibase = panel.GetComponent<UIBase>();
            uibase.OnCloseBegin();

            HideUI(panel.gameObject, () =>
            {
                uibase.OnCloseEnd();

                // The entry is removed by panel.uiPanelDesc, which must equal the name the panel
                // was opened with.
                CurOpenUI.Remove(panel.uiPanelDesc);
                GameObject.Destroy(panel.gameObject);
            });
        }

        /// <summary>
        /// 关闭UI
        /// </summary>
        /// <param name="uiPanel"></param>
        public void CloseUI(string uiPanel)
        {
            if (!isInit)
            {
                Init();
            }

            GameObject panel;
            CurOpenUI.TryGetValue(uiPanel, out panel);
            if (panel == null)
            {
                return;
            }
            UIBase uibase = panel.GetComponent<UIBase>();
            uibase.OnCloseBegin();

            // The map entry stays until the 0.3 s tween ends, so OpenUI with the same name during
            // closing returns null and opens nothing.
            HideUI(panel, () =>
            {
                uibase.OnCloseEnd();

                CurOpenUI.Remove(uiPanel);
                GameObject.Destroy(panel);
            });
        }

        private void Init()
        {
            // GameObject.Find matches active objects by name; if none is found, MainCanvas stays
            // null.
            MainCanvas = GameObject.Find("MainCanvas");
            if (MainCanvas == null)
            {
                Debug.LogWarning("MainCanvas Not Found");
            }
            CurOpenUI = new Dictionary<string, GameObject>();
        }
        /// <summary>
        /// 实例化UI预设体
        /// </summary>
        /// <param name="prefabPath">预设体路径</param>
        /// <returns></returns>
        public static GameObject InitGameObject(string prefabPath)
        {
            GameObject perfab = Resources.Load<GameObject>(prefabPath);//加载预设体
            // Resources.Load gives null for a missing path; the error is logged here and OpenUI
            // then returns null with its own warning.
            if (perfab == null)
            {
                Debug.LogError("The Path " + prefabPath + " Prefab Is Null !!!");
                return null;
            }
            return GameObject.Instantiate(perfab);
        }

        /// <summary>
        /// 打开时的界面缩放动画，0.3秒内放大到原始大小
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="OnFinish"></param>
        private void ShowUI(GameObject ui, System.Action OnFinish = null)
        {
            // Starts from zero scale, so each panel grows to full size over 0.3 s; HideUI does the
            // reverse with no ease set.
            ui.transform.localScale = Vector3.zero;

            ui.transform.DOScale(1, 0.3f).OnComplete(() =>
            {
                if (OnFinish != null)
                {
                    OnFinish();
                }
            }).SetEase(DG.Tweening.Ease.InOutQuad);
        }

        /// <summary>
        /// 关闭时的界面缩放动画
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="OnFinish"></param>
        private void HideUI(GameObject ui, System.Action OnFinish = null)
        {
            ui.transform.localScale = Vector3.one;

            ui.transform.DOScale(0, 0.3f).OnComplete(() =>
            {
                if (OnFinish != null)
                {
                    OnFinish();
                }
            });
        }



        public void OnUserLogPostRequest(string title,string description)
        {
           
            // Posts a log entry with the session token and kid; the reply is only logged.
            HTTPRequest request = new HTTPRequest(new Uri(Default_C.url + "index.php/Dmkid/Trend/post"), HTTPMethods.Post, OnUserLogRequestFinished);
            request.AddField("access_token", Default_C.token);
            request.AddField("kid", Default_C.kid);
            request.AddField("title", title);
            request.AddField("description", description);
            request.Send();
        }

        void OnUserLogRequestFinished(HTTPRequest request, HTTPResponse response)
        {
            if (response != null)
                Debug.Log(response.DataAsText);
        }

        public void swapuser()
        {
            // The scene is loaded by name and must be in the build's scene list.
            SceneManager.LoadScene("Login");
        }
    }
}
