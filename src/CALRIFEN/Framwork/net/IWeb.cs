/*
 * Wraps a synchronous HttpWebRequest as an ILoader. The constructors set headers and write any
 * request body. load() blocks until the whole response has been read as UTF-8 text or a
 * WebException occurs. Fixed isDone and progress values let a polling caller see the result at
 * once. Only text is filled; bytes stays null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

namespace CALRIFEN.Framwork.net
{
	public class IWeb: ILoader
	{
		private bool completed;
		private HttpWebRequest www;
		private StreamReader reader;
		private HttpWebResponse response;
		private string content;
		private string failure = string.Empty;
		
		public IWeb(string url)
		{
			completed = false;
			this.www = WebRequest.Create(url) as HttpWebRequest;
		}
		
		public IWeb(string url, WWWForm data)
		{
			completed = false;
			this.www = WebRequest.Create(url) as HttpWebRequest;
			foreach (KeyValuePair<string, string> entry in data.headers) 
			{
				// Content-Type is a restricted header on HttpWebRequest and must go through the
				// ContentType property, because the Headers indexer throws for it.
				if (entry.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					this.www.ContentType = entry.Value;
				}
				else 
				{
					this.www.Headers[entry.Key] = entry.Value;
				}
			}
			// The body is written in the constructor, so the method must already be set.
			if (data.data != null) 
			{
				this.www.Method = "POST";
				// ContentLength is set before the request stream opens, and the body is sent now,
				// not in load().
				this.www.ContentLength = data.data.Length;
				Stream stream = this.www.GetRequestStream();
				stream.Write(data.data, 0, data.data.Length);
				stream.Close();
			}
		}
		
		public IWeb(string url, byte[] data, Dictionary<String, String> headers, string method = "POST")
		{
			completed = false;
			this.www = WebRequest.Create(url) as HttpWebRequest;
			// The method is set before the body is written; with GET, GetRequestStream would
			// throw.
			this.www.Method = method;
			foreach (KeyValuePair<string, string> entry in headers) 
			{
				if (entry.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					this.www.ContentType = entry.Value;
				}
				else 
				{
					this.www.Headers[entry.Key] = entry.Value;
				}
			}
			if (data != null) 
			{
				this.www.ContentLength = data.Length;
				Stream stream = this.www.GetRequestStream();
				stream.Write(data, 0, data.Length);
				stream.Close();
			}
		}
		
		~IWeb()
		{
			// Releases the response and reader if load() did not reach its own Close calls.
			if (response != null)
				response.Close();
			if (reader != null)
				reader.Close();
		}
		
		public void load()
		{
			try
			{
				// Blocks the calling thread until the server responds; error statuses such as 404
				// arrive as WebException.
				response = www.GetResponse() as HttpWebResponse;
				
				reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
				content = reader.ReadToEnd();
				response.Close();
				reader.Close();
				
				completed = true;
			}
			catch (WebException e)
			{
				Debug.Log(e);
				// Only WebException is caught. content stays null and failure holds the message,
				// which IStream reports as error.
				failure = e.Message;
				completed = true;
			}
		}
		
		/// <summary>
		/// Releases nothing; cleanup rests on load() and the finalizer.
		/// </summary>
		public void Dispose()
		{
			
		}
		
		public string url
		{
			get
			{
				return www.Address.AbsoluteUri;
			}
		}
		
		public string text
		{
			get
			{
				return content;
			}
		}
		
		public byte[] bytes
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// Empty unless load failed; isDone always true and progress always 1, so IStream finishes
		/// (or reports the error) on the first poll.
		/// </summary>
		public string error
		{
			get
			{
				return failure;
			}
		}
		
		public bool isDone
		{
			get
			{
				return true;
			}
		}
		
		public float progress
		{
			get
			{
				return 1;
			}
		}
		
		public string method
		{
			get
			{
				return www.Method;
			}
			set
			{
				www.Method = value;
			}
		}
	}
}
