using System.Collections.Generic;
using UnityEngine;
using CALRIFEN.Framwork.utils;

namespace CALRIFEN.Framwork.display
{
	/// <summary>
	/// This is the heart of display mechanism.<br />
	/// You can build your own world by extending this abstract class!<br />
	/// </summary>
    public class DisplayObject : MonoBehaviour, ISubject
    {

        private Subject subject;

        private Heartbeat heartbeat;

        /// <summary>
        /// Constructor.<br />
        /// </summary>
        public DisplayObject()
        {
        }

        // Use this for initialization
        protected virtual void Awake() {

            heartbeat = new Heartbeat();
            heartbeat.@add("heartbeat", onUpdate);

            heartbeat.start();
       
            subject = new Subject(this);
            // Registers the "init" listener in Awake so it is in place before Start sends the
            // message.
            @add("init",onInitialize); 
        }

		void onUpdate(Message message)
		{
			notify (new Message ("update", null));
		}

        // Use this for initialization
        protected virtual void Start() {

            notify(new Message("init", null));
        }

        // A destroyed display stops its heartbeat, so nothing updates it any more.
        protected virtual void OnDestroy() {

            heartbeat.stop();
        }



        /// <summary>
        /// Called when initializing.
        /// </summary>
        /// <param name="message">'init' message object</param>
        private void onInitialize(Message message)
        {
            
        }



        public void @add(string type, Listener listener, uint phase = (uint)SubjectPhase.AT_TARGET) 
        {
            subject.@add(type, listener, phase);
        }

        public void @remove(string type, Listener listener, uint phase = (uint)SubjectPhase.AT_TARGET)
        {
            subject.@remove(type, listener, phase);
        }

        public void notify(Message message) 
        {
            subject.notify(message);
        }









        /// <summary>
        /// 获取显示对象和子对象相结合后的视窗大小
        /// </summary>
		public Bounds getBounds(GameObject display)
		{
			List<Bounds> boundS = getBound(display);
			if (boundS.Count == 0)
			{
				return new Bounds(display.transform.position, Vector3.zero);
			}
			// The first bound seeds the result; starting from an empty Bounds would wrongly
			// include the origin.
			Bounds result = new Bounds(boundS[0].center, boundS[0].size);
			for (int i = 1; i < boundS.Count; i++)
			{
				result.Encapsulate(boundS[i]);				
			}
			return result;
		}


		/// <summary>
		/// 递归获取显示对象和其子对象的视窗大小
		/// </summary>
		private List<Bounds> getBound(GameObject display)
		{
			List<Bounds> boundS = new List<Bounds>();
			if (display.GetComponent<Renderer>() != null)
			{
				boundS.Add(display.GetComponent<Renderer>().bounds);
			}
			foreach (Transform child in display.transform)
			{
				boundS.AddRange(getBound(child.gameObject));
			}
			return boundS;
		}


		/// <summary>
		/// 遍历显示对象和其子对象，并对它们分别执行委托方法
		/// </summary>
        public void forEach(GameObject display, DisplayOperator operater)
        {
            // 调用回掉函数
            operater(display);

            for (int i = 0; i < display.transform.childCount; i++)
            {
                this.forEach(display.transform.GetChild(i).gameObject, operater);
            }
        }


		/// <summary>
		/// 添加碰撞网格组件给显示对象，如果该对象本来拥有Mesh Filter组件且不拥有碰撞网格组件
		/// </summary>
		/// <param name="display"></param>
		private void addMeshCollider(GameObject display)
		{
			if (display.GetComponent<MeshFilter>() && display.GetComponent<MeshCollider>() == null)
			{
				display.AddComponent<MeshCollider>();
			}
		}

    }
}
