namespace CALRIFEN.Framwork.utils
{
    /// <summary>
    /// A message handler registered with a Subject.
    /// </summary>
    public delegate void Listener(Message message);
}
