/*
 * Generic MonoBehaviour singleton: Instance returns a component of type T found in the scene, or
 * else creates a new GameObject named after the type and adds T to it.
 */
using UnityEngine;

namespace CALRIFEN.Framwork
{
	/// <summary>
	/// 这是全局类的基类.
	/// 要创建一个全局类，你只需要这样做:
	/// 
	/// 	public class MyClassName : Singleton<MyClassName> {}
	/// 
	/// 测试这个类型是否被instantiated:
	/// 
	/// 	if (Singleton<MyClassName>.exists) { ... }
	/// 
	/// 参考: http://wiki.unity3d.com/index.php/Singleton
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = (T)FindObjectOfType(typeof(T));

					if (instance == null)
					{
						GameObject singleton = new GameObject ();
						singleton.name = typeof(T).ToString();
						instance = singleton.AddComponent<T>();
						instantiated = true;
					}
				}
				// In the editor outside play mode the component is destroyed and null is returned,
				// so callers get no instance there.
				if (Application.isEditor && !Application.isPlaying) 
				{
					Destroy (instance);
					instance = null;
				}
				return instance;
			}
		}
		
		/// <summary>
		/// Destroys only the component and clears the cache, so the next read of Instance searches
		/// or creates again.
		/// </summary>
		protected void RemoveInstance()
		{
			Destroy (instance);
			instance = null;
		}
		
		public static bool exists
		{
			get
			{
				// Reports only the cached field, so it is false until Instance has been read, even
				// if a T already sits in the scene.
				return instance != null;
			}
			set { }
		}

		private static bool instantiated = false;
	}
}
