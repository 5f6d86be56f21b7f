/*
 * Drags its GameObject with the mouse. Awake fixes the grab offset at the object's screen depth,
 * each heartbeat moves the object under the cursor, and the stage's mouseUp event stops the
 * heartbeat and removes the component, so adding it starts one drag.
 */
using UnityEngine;

using CALRIFEN.Framwork.utils;

namespace CALRIFEN.Framwork.display
{
	public class Dragger : MonoBehaviour
	{
		

		private Vector3 ScreenSpace;
		private Vector3 offset;

		private Heartbeat heartbeat;


	
		void Awake()
		{
			ScreenSpace = Camera.main.WorldToScreenPoint (this.gameObject.transform.position);

			
			// Offset keeps the grab point: with the object at x 2 and the cursor's world x at 1.5,
			// the offset is 0.5, so the object stays half a unit right of the cursor.
			offset = this.gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z));	
		
			heartbeat = new Heartbeat ();
			heartbeat.@add("heartbeat", onUpdate);
			heartbeat.start ();

			Stage.getInstance ().@add ("mouseUp", onMouseUp);
		}





		void onMouseUp(Message message)
		{
			heartbeat.stop ();
			heartbeat.@remove ("heartbeat", onUpdate);
			
			Stage.getInstance ().@remove ("mouseUp", onMouseUp);
			
			// Destroys only this component, not the dragged object.
			Destroy(this);
		}


		void onUpdate(Message message)
		{
			drag ();
		}

		void drag()
		{
			// Reuses the depth captured in Awake, so the object moves in a plane parallel to the
			// camera.
			Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
			this.gameObject.transform.position = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
		}
	}

}
