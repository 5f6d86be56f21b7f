/*
 * Adapts Unity's WWW to ILoader. The request starts when the constructor creates the WWW, so
 * load() has nothing to do, and each property reads straight through to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CALRIFEN.Framwork.net
{
	public class IWWW: ILoader
	{
		private WWW www;

		public IWWW(string url)
		{
			www = new WWW(url);
		}

		public IWWW(string url, WWWForm data)
		{
			this.www = new WWW(url, data);
		}

		public IWWW(string url, byte[] postData, Dictionary<String, String> headers)
		{
			this.www = new WWW(url, postData, headers);
		}

		public void load()
		{

		}

		public void Dispose()
		{
			www.Dispose();
		}

		public string url
		{
			get
			{
				return www.url;
			}
		}

		public string text
		{
			get
			{
				return www.text;
			}
		}

		public byte[] bytes
		{
			get
			{
				return www.bytes;
			}
		}

		public string error
		{
			get
			{
				return www.error;
			}
		}

		public bool isDone
		{
			get
			{
				return www.isDone;
			}
		}

		public float progress
		{
			get
			{
				return www.progress;
			}
		}

		/// <summary>
		/// Setting method has no effect; WWW decides between GET and POST by whether the
		/// constructor gave it data.
		/// </summary>
		public string method
		{
			set
			{

			}
		}
	}
}
