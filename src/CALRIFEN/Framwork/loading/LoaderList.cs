/*
 * Loads its children one after another. load() starts the child at index and listens to it. When a
 * child completes, it is unsubscribed, index advances and the next child starts. The last
 * completion, or an empty list, sends complete. Child progress is forwarded without values.
 */
using System;
using System.Collections.Generic;

using CALRIFEN.Framwork.utils;

namespace CALRIFEN.Framwork.loading
{
	/// <summary>
	/// 加载列表
	/// </summary>
	public class LoaderList: ALoaderItem
	{
		private int index;
		private List<ALoaderItem> children;
		
		/// <param name='url'>
		/// URL.
		/// </param>
		public LoaderList(string url = ""):base(url)
		{
			index = 0;
			children = new List<ALoaderItem>();
		}

		public int numChildren
		{
			get
			{
				return children.Count;
			}
		}

		public ALoaderItem getChildByIndex(int index)
		{
			return children[index];
		}

		public void addChild(ALoaderItem child)
		{
			children.Add(child);
		}

		public override void load()
		{
			if (children.Count > 0)
			{
				children[index].@add("progress", onChildProgress);
				children[index].@add("complete", onChildComplete);
				children[index].load();
			}
			else
			{
				notify(new Message("complete"));
			}
		}

		private void onChildProgress(Message message)
		{
			notify(new Message("progress"));
		}
		
		private void onChildComplete(Message message)
		{
			// The finished child is read from the message target, so listeners are removed from
			// the item that fired.
			ALoaderItem loader = (message.getTarget() as ALoaderItem);
			loader.@remove("progress", onChildProgress);
			loader.@remove("complete", onChildComplete);
			
			// With three children: A finishes, index becomes 1 and B loads; when C finishes, index
			// becomes 3 and complete is sent.
			if (++index < children.Count)
			{
				load();
			}
			else
			{
				notify(new Message("complete"));
			}
		}
	}
}
