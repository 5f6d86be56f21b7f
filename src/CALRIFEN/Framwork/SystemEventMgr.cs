using UnityEngine;
using System.Collections.Generic;


namespace CALRIFEN.Framwork
{
	/// <summary>
	/// 系统级事件状态
	/// </summary>
    public enum SystemEvent
    {
		UPDATE, 				// 更新
		LATEUPDATE, 			// 延时更新
		FIXEDUPDATE, 			// 固定更新
		DESTROY, 				// 脚本被销毁后
		RENDERIMAGE, 			// 图形被嘲染后
		PRERENDER, 				// 图形和摄像机在嘲染前
		POSTRENDER,				// 图形和摄像机在嘲染后
		PREPARABLEOBJECT, 		// 物体或资源在开始举动前
		RESET, 					// 重置值
		APPLICATIONFOCUS, 		// 获取焦点开始
		APPLICATIONPAUSE,		// 游戏中场省略的时间
		APPLICATIONQUIT,		// 退出游戏或退出编辑模式
		GUI						// GUI响应
    }

	/// <summary>
	/// System event transfer class，提供给脚本注册响应的类接口
	/// </summary>
	public class SystemEventMgr : Singleton<SystemEventMgr>
	{
		// 处理列表
		private Dictionary<System.Action, SystemEvent> _handlerList;

		// 初始化
		void Awake()
		{
			_handlerList = new Dictionary<System.Action, SystemEvent> ();
		}

		// 注册处理事件
		public void RegistEventHanlder(SystemEvent sEvent, System.Action handler)
		{
			// 将处理事件和事件状态绑定
			_handlerList.Add (handler, sEvent);
		}

		// 卸载处理事件
		public void UnRegistEventHanlder(System.Action handler)
		{
			// 从已绑定字典中去除处理事件和事件状态
			_handlerList.Remove (handler);
		}

		/// <summary>
		/// Update only checks for an empty table and never calls any handler.
		/// </summary>
		void Update()
		{
			if (_handlerList.Count == 0)
			{
				return;
			}
		}
	}
}
