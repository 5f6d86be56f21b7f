/*
 * IStream that uses Unity's WWW through IWWW, so downloads run asynchronously and IStream's
 * heartbeat polls their progress. Each overload builds an IWWW from the URL plus whatever form, or
 * body and headers, it received.
 */
using UnityEngine;
using CALRIFEN.Framwork.utils;

namespace CALRIFEN.Framwork.net
{
	public class URLStream: IStream
	{
		public URLStream():base()
		{
		}

		protected override ILoader newLoader(string url)
		{
			return new IWWW(url);
		}

		protected override ILoader newLoader(string url, WWWForm data)
		{
			return new IWWW(url, data);
		}
		
		protected override ILoader newLoader(string url, byte[] postData, System.Collections.Generic.Dictionary<string, string> headers)
		{
			return new IWWW(url, postData, headers);
		}

		protected override ILoader newLoader(string url, byte[] postData, System.Collections.Generic.Dictionary<string, string> headers, string method)
		{
			return new IWWW(url, postData, headers);
		}
	}
}
