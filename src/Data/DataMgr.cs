/*
 * Shared data holder reached through DataMgr.Instance and created on first access; each property
 * stays null until some caller sets it.
 */
using LitJson;
using UnityEngine;

namespace Data
{
    public class DataMgr : RENRITIA.Framwork.ISingleton<DataMgr>
    {

        public string[] c1classname { get; set; }


        public string[] c2classname { get; set; }

        public string[] c3classname { get; set; }

        public string[] tempclassname { get; set; }


        public AudioClip ac { get; set; }




    }


}
