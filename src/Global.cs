using UnityEngine;
using RENRITIA.Framwork;

public class Global
{
	public static string classroomname;
	public static int classid;
	public static string className;
	public static bool isclass;
	public static int volumeId;  //册
	public static int course; //等级
	/// <summary>
	/// Read when the Main scene loads again: backmian sets it to 1 and gobackmian sets it to 2.
	/// </summary>
	public static int isclassback;  //判断回玩法界面还是总页面 1 class 2course
	public static string organization; //名称
	public static int institutionId; //机构id
	public static int productType; //产品类型
	public static string techid;
	public static string syncjson;
	/// <summary>
	/// The lesson managers' lvshow writes this field, with the menu level it was given.
	/// </summary>
	public static int showgame;  //显示第几个游戏
	public static int gamecode;  //游戏进度
	public static int gameopt;  //游戏选项
}
