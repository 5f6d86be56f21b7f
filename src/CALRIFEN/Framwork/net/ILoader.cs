using System;

namespace CALRIFEN.Framwork.net
{
    /// <summary>
    /// A request that IStream starts with load and polls until isDone.
    /// </summary>
    public interface ILoader : IDisposable
    {
        void load();

        string url { get; }

        string text { get; }

        byte[] bytes { get; }

        string error { get; }

        bool isDone { get; }

        float progress { get; }

        string method { set; }
    }
}
