/*
 * Lazily created single Subject used as an event hub; Dragger listens on it for mouseUp.
 */
using UnityEngine;

using CALRIFEN.Framwork.utils;

namespace CALRIFEN.Framwork.display
{
	public class Stage: Subject
	{
		static private Stage Instance = null;
		

		/// <summary>
		/// A private constructor forces all access through getInstance.
		/// </summary>
		private Stage():base(null)
		{
		
		}
		
		static public Stage getInstance()
		{
			if (Instance == null)
			{
				Stage instance = new Stage();
				
				Instance = instance;
				
				return instance;
			}
			else
			{
				return Instance;
			}
		}
	}
}
