/*
 * Holds static, process-wide state: a base address, a session token, selected course and media
 * names, login flags, and cached JSON arrays and Bluetooth device lists. Because these are static
 * fields, their values persist across Unity scene loads until something overwrites them or the
 * application restarts.
 */
using UnityEngine;

namespace RENRITIA.Common
{
    public class Default_C
    {
        public static string url = "https://staging.lessons.example/";

        public static string token = string.Empty;
        public static bool swapuser = false;

        public static string kid = string.Empty;


        public static string ctid = string.Empty;

        public static string coursetype = string.Empty;
        public static string coursefilename = string.Empty;
        public static string vediourl = string.Empty;

        public static string tyaudiofilename = string.Empty;

        /// <summary>
        /// classroomMgr.logout sets this to true just before it loads the Login scene.
        /// </summary>
        public static bool OneLogin = false;

        public static string CourseName=string.Empty;

        public static string jlname = string.Empty;
        public static string jllumestr = string.Empty;
        public static string jlcoursestr = string.Empty;
        /// <summary>
        /// Has no initializer, so it starts at 0 like useridx.
        /// </summary>
        public static int coursevolume;

        public static int useridx = 0;

    }
	
}

namespace RENRITIA.Common
{
    public class UserData
    { 
        //课堂列表JsonData
        public static LitJson.JsonData[] jsondata;

        /// <summary>
        /// This is the only collection here with an initializer, so the JsonData arrays stay null
        /// until they are assigned.
        /// </summary>
        public static System.Collections.Generic.List<string> downloadlist = new System.Collections.Generic.List<string>();


        public static LitJson.JsonData[] classroomjsondata;

        public static LitJson.JsonData[] coursejsondata;

        public static LitJson.JsonData[] courselistjsondata;

    }
}

namespace RENRITIA.Common
{
    public class BleDivData
    {
        /// <summary>
        /// Both lists are null until something assigns them, so callers must create them or check
        /// for null first.
        /// </summary>
        public static System.Collections.Generic.List<string> Divstrmaclist;
        public static System.Collections.Generic.List<string> Divstrnamelist;
    }
}
