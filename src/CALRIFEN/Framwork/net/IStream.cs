/*
 * Abstract polling HTTP stream with a small state machine. A load overload runs only in READY: it
 * asks the subclass for a loader, starts it, enters LOADING and attaches onUpdate to a heartbeat.
 * Each beat, onUpdate reports error, completion or progress as messages, sending open once before
 * the first progress. Finished loaders are reached through www and released with dispose, while
 * close aborts a running load. Both return the stream to READY so it can load again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALRIFEN.Framwork.utils;

namespace CALRIFEN.Framwork.net
{
	public abstract class IStream: Subject
	{
		private string url;
		private ILoader loader;
		/// <summary>
		/// Set true on each load and cleared at the first progress report, so open fires at most
		/// once per load.
		/// </summary>
		private bool first;
		private float progress;
		private LoaderStatus status;
		private Heartbeat heartbeat;
		
		public IStream():base(null)
		{
			url = string.Empty;
			first = true;
			loader = null; 
			progress = 0;
			status = LoaderStatus.READY;
			heartbeat = new Heartbeat();
		}
		
		/// <summary>
		/// The finalizer releases whichever loader is held, whether running or finished.
		/// </summary>
		~IStream()
		{
			close();
			dispose();
		}
		
		public LoaderStatus getStatus()
		{
			return status;
		}
		
		public float getProgress()
		{
			return progress;
		}
		
		public void setProgress(float progress)
		{
			this.progress = progress;
		}
		
		public ILoader www
		{
			get
			{
				// Hidden until COMPLETED, so callers never read a loader that is still running or
				// was dropped after an error.
				if (status == LoaderStatus.COMPLETED)
				{
					return loader;
				}
				return null;
			}
		}
		
		public string getURL()
		{
			return url;
		}
		
		public bool connected
		{
			get
			{
				return status == LoaderStatus.LOADING;
			}
		}
		
		/// <summary>
		/// Releases only a completed load; during LOADING, close is the call that applies.
		/// </summary>
		public void dispose()
		{
			if (status == LoaderStatus.COMPLETED)
			{
				loader.Dispose();
				loader = null;
				status = LoaderStatus.READY;
			}
		}
		
		public void close()
		{
			if (status == LoaderStatus.LOADING)
			{
				loader.Dispose();
				loader = null;
				status = LoaderStatus.READY;
				
				heartbeat.@remove("heartbeat", onUpdate);
				heartbeat.stop();
			}
		}
		
		public void load(string url, string method = "GET")
		{
			// Calls made in LOADING or COMPLETED are ignored; after completion, dispose() is
			// needed before the next load.
			if (status == LoaderStatus.READY)
			{
				this.url = url;
				this.first = true;
				this.loader = newLoader(this.url);
				this.loader.method = method;
				// loader.load() runs before the status changes; a loader that finishes inside
				// load() is seen as done on the first heartbeat.
				this.loader.load();
				
				heartbeat.@add("heartbeat", onUpdate);
				heartbeat.start();
				status = LoaderStatus.LOADING;
			}
		}
		
		public void load(string url, WWWForm data, string method = "POST")
		{
			if (status == LoaderStatus.READY)
			{
				this.url = url;
				this.first = true;
				this.loader = newLoader(this.url, data);
				this.loader.method = method;
				this.loader.load();
				
				heartbeat.@add("heartbeat", onUpdate);
				heartbeat.start();
				status = LoaderStatus.LOADING;
			}
		}
		
		public void load(string url, byte[] postData, Dictionary<String, String> headers)
		{
			if (status == LoaderStatus.READY)
			{
				this.url = url;
				this.first = true;
				this.loader = newLoader(url, postData, headers);
				// This overload always sets POST; the four-argument overload passes its method to
				// newLoader instead.
				this.loader.method = "POST";
				this.loader.load();
				
				heartbeat.@add("heartbeat", onUpdate);
				heartbeat.start();
				status = LoaderStatus.LOADING;
			}
		}
		
		public void load(string url, byte[] postData, Dictionary<string, string> headers, string method)
		{
			if (status == LoaderStatus.READY)
			{
				this.url = url;
				this.first = true;
				this.loader = newLoader(url, postData, headers, method);
				this.loader.load();
				
				heartbeat.@add("heartbeat", onUpdate);
				heartbeat.start();
				status = LoaderStatus.LOADING;
			}
		}
		
		protected abstract ILoader newLoader(string url);
		
		protected abstract ILoader newLoader(string url, WWWForm data);
		
		protected abstract ILoader newLoader(string url, byte[] postData, Dictionary<string, string> headers);
		
		protected abstract ILoader newLoader(string url, byte[] postData, Dictionary<string, string> headers, string method);
		
		private void onUpdate(Message message)
		{
			// Error is checked before isDone, so a request that failed and is also done reports
			// error, not complete.
			if (!string.IsNullOrEmpty(loader.error))
			{
				notify(new Message("error", loader.error));
				
				// The error text goes out in the message first. The stream then returns to READY
				// and the loader is discarded, so www stays null.
				status = LoaderStatus.READY;
				heartbeat.@remove("heartbeat", onUpdate);
				heartbeat.stop();
				
				loader.Dispose();
				loader = null;
			}
			else if (loader.isDone)
			{
				status = LoaderStatus.COMPLETED;
				heartbeat.@remove("heartbeat", onUpdate);
				heartbeat.stop();
				
				progress = 1;
				notify(new Message("progress"));
				notify(new Message("complete"));
			}
			else if (first)
			{
				// If the first poll already finds an error or a finished load, open is never sent.
				first = false;
				notify(new Message("open"));
				
				progress = loader.progress;
				notify(new Message("progress"));
			}
			else
			{
				progress = loader.progress;
				notify(new Message("progress"));
			}
		}
	}
}
