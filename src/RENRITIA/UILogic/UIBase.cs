/*
 * Base class for panels that UILogicMgr drives. OpenUI calls OnOpenBegin with its arguments and
 * OnOpenEnd after the grow tween. OnCloseBegin and OnCloseEnd bracket the shrink tween.
 */
using UnityEngine;

namespace RENRITIA.UILogic
{
    /// <summary>
    /// UI面板基类，通过基类指针做多态的逻辑处理
    /// </summary>
    public class UIBase : MonoBehaviour
    {
        /// <summary>
        /// 当前UI面板的名字
        /// </summary>
        public virtual string uiPanelDesc
        {
            get;
            set;
        }

        /// <summary>
        /// Closes by name, so uiPanelDesc must equal the name the panel was opened with; otherwise
        /// CloseUI finds nothing and returns.
        /// </summary>
        public virtual void OnBtnClose()
        {
            UILogicMgr.Instance.CloseUI(uiPanelDesc);
        }

        /// <summary>
        /// UI开始弹出时的动画开始时调用，参数为：调用OpenUI时附带进来的参数
        /// </summary>
        public virtual void OnOpenBegin(params object[] args)
        {

        }

        /// <summary>
        /// UI弹出完成时的动画结束后调用，供子类重写
        /// </summary>
        public virtual void OnOpenEnd()
        {

        }

        /// <summary>
        /// UI开始关闭时的动画开始时调用，供子类重写
        /// </summary>
        public virtual void OnCloseBegin()
        {

        }

        /// <summary>
        /// UI关闭完成时的动画结束后调用，供子类重写
        /// </summary>
        public virtual void OnCloseEnd()
        {

        }
    }
}
