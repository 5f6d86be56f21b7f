/*
 * Sets the header text of a selection panel: it is reset to a fixed prompt on each enable and can
 * be replaced through settext.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Data {
    public class ktbtnlist : MonoBehaviour
    {
        [SerializeField]
        GameObject csroommgr;
        [SerializeField]
        Text toptext;


        public void btndown(string cr)
        {


        }

        



        public void settext(string tips)
        {
            toptext.text = tips;
        }

        void OnEnable()
        {
            toptext.text = "请选择课程";
        }
    }
}
