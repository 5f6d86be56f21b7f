/*
 * Singleton UI manager that, on Init, finds the scene object named MainCanvas and creates an empty
 * string-keyed map of open panels.
 */
using System.Collections.Generic;
using DG.Tweening;
using CALRIFEN.Framwork;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UILogicMgr : Singleton<UILogicMgr>
    {


        public GameObject MainCanvas;

        private Dictionary<string, GameObject> CurOpenUI;

        private bool isInit = false;



        private GameObject tips;

        private void Init()
        {
            MainCanvas = GameObject.Find("MainCanvas");
            if (MainCanvas == null)
            {
                // A missing canvas only logs a warning, and MainCanvas then stays null.
                Debug.LogWarning("MainCanvas Not Found");
            }
            CurOpenUI = new Dictionary<string, GameObject>();


        }



    }
}
