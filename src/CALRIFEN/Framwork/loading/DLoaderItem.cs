/*
 * Concrete loader item that adds nothing, so load() keeps the base no-op.
 */
using UnityEngine;

namespace CALRIFEN.Framwork.loading
{
	public class DLoaderItem: ALoaderItem
	{
		public DLoaderItem(string url):base(url)
		{
			
		}
	}
}
