namespace CALRIFEN.Framwork.net
{
    /// <summary>
    /// The states of an IStream.
    /// </summary>
    public enum LoaderStatus
    {
        READY,
        LOADING,
        COMPLETED
    }
}
