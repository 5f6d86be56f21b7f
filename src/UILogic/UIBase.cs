/*
 * Base class for UI panels, giving empty virtual hooks for open, close and close-button events,
 * plus an overridable description property.
 */
using UnityEngine;

namespace UILogic
{
    public class UIBase : MonoBehaviour
    {
        public virtual void OnBtnClose()
        {
        }

        public virtual void OnOpenBegin(params object[] args)
        {
        }

        public virtual void OnOpenEnd()
        {
        }

        public virtual void OnCloseBegin()
        {
        }

        public virtual void OnCloseEnd()
        {
        }

        public virtual string uiPanelDesc { get; set; }


    }
}
