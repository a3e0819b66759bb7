namespace Garvirel.XlLib
{
    /// <summary>
    /// Specifies a color by its Excel color index.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XlColor
    {
        /// <summary>Excel chooses the color.</summary>
        Automatic = -4105
    }
}
