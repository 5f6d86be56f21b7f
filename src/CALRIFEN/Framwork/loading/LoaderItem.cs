/*
 * Loads one URL through a URLStream and forwards its progress. Once complete, it stores the
 * stream's finished loader as data and sends complete again.
 */
using CALRIFEN.Framwork.net;
using CALRIFEN.Framwork.utils;
using UnityEngine;

namespace CALRIFEN.Framwork.loading
{
	public class LoaderItem: ALoaderItem
	{
		protected URLStream stream;

		public LoaderItem(string url):base(url)
		{
			stream = new URLStream();
		}

		public override void load()
		{
			stream.@add("complete", onComplete);
			stream.@add("progress", onProgress);
			stream.load(url);
		}

		private void onComplete(Message message)
		{
			stream.@remove("complete", onComplete);
			stream.@remove("progress", onProgress);
			// stream.www is non-null here because IStream marks itself completed before it
			// notifies complete.
			setData(stream.www);
			notify(new Message("complete"));
		}

		private void onProgress(Message message)
		{
			notify(new Message("progress"));
		}
	}
}
