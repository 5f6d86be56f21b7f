/*
 * Gives a MonoBehaviour type T one shared instance. Instance returns the cached object, or else
 * finds a T in the scene, or else creates a GameObject named after T carrying a new T. In the
 * editor outside play mode it destroys the instance and returns null.
 */
using UnityEngine;
namespace RENRITIA.UILogic
{ 
	/// <summary>
	/// Singleton
	/// </summary>
	/// <typeparam name="T"></typeparam>
	// 单例模式
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{ 
		/// <summary>
		///     Access singleton instance through this propriety.
		/// </summary>
		public static T Instance
		{ 
			get
			{ 
				if(instance == null)
				{ 
					instance = (T)FindObjectOfType(typeof(T));
					
					if(instance == null)
					{ 
						GameObject obj = new GameObject();
						obj.name = typeof(T).ToString();
						instance = obj.AddComponent<T>(); 
						instantiated = true; 
					}
				}
				
				if(Application.isEditor == true && Application.isPlaying == false)
				{ 
					Destroy(instance);
					instance = null; 
					return null; 
				}
				
				return instance; 
			}
		}

		protected void RemoveInstance()
		{ 
			Destroy(instance);
			instance = null; 
		}
		
		private static T instance = null;
		
		private static bool instantiated = false;
		
		public static bool exists
		{ 
			get
			{ 
				// Checks only the cached field and never searches the scene; the setter discards
				// its value.
				return instance != null;
			}
			
			set
			{ 
			}
		}
	}
}
