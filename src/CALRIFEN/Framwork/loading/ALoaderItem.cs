/*
 * Abstract base for loadable items: an event subject that holds a URL, the loaded data and a
 * parent list. Its load() does nothing until a subclass overrides it.
 */
using CALRIFEN.Framwork.utils;

namespace CALRIFEN.Framwork.loading
{
	public abstract class ALoaderItem: Subject
	{
		protected string url;
		protected object data;
		protected LoaderList parent;


		public ALoaderItem(string url):base(null)
		{
			this.url = url;
			this.data = null;
			this.parent = null;
		}

		public string getURL()
		{
			return url;
		}

		public void setURL(string url)
		{
			this.url = url;
		}

		public object getData()
		{
			return data;
		}

		public virtual void setData(object data)
		{
			this.data = data;
		}

		public LoaderList getParent()
		{
			return parent;
		}

		public virtual void load()
		{
			
		}
	}
}
