namespace Garvirel.Cafe.Utils
{
    /// <summary>
    /// Represents a method that takes no arguments, as invoked on the UI thread.
    /// </summary>
    public delegate void EmptyEventHandler();
}
