/*
 * IStream that uses IWeb for every request, so each load runs synchronously through HttpWebRequest
 * inside load(). Each overload passes its arguments to the matching IWeb constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALRIFEN.Framwork.utils;

namespace CALRIFEN.Framwork.net
{
	public class NetStream: IStream
	{
		public NetStream():base()
		{
		}
		
		protected override ILoader newLoader(string url)
		{
			return new IWeb(url);
		}
		
		protected override ILoader newLoader(string url, WWWForm data)
		{
			return new IWeb(url, data);
		}
		
		protected override ILoader newLoader(string url, byte[] postData, Dictionary<string, string> headers)
		{
			return new IWeb(url, postData, headers);
		}
		
		protected override ILoader newLoader(string url, byte[] postData, Dictionary<String, String> headers, string method)
		{
			return new IWeb(url, postData, headers, method);
		}
	}
}
