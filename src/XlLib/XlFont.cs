namespace Garvirel.XlLib
{
    /// <summary>
    /// Stores a font for chart text.
    /// </summary>
    [System.SerializableAttribute()]
    public class XlFont
    {
        /// <summary>Font name.</summary>
        public string Name;
        /// <summary>Font size, in points.</summary>
        public int Size;
        /// <summary>Whether the text is bold.</summary>
        public bool Bold;
        /// <summary>Whether the font is scaled with the chart.</summary>
        public bool AutoScale;
        /// <summary>Whether the text is italic.</summary>
        public bool Italic;

        /// <summary>
        /// Creates a new regular, automatically scaled font.
        /// </summary>
        /// <param name="name">The font name.</param>
        /// <param name="size">The font size, in points.</param>
        public XlFont(string name, int size) : this(name, size, false, true, false) {}

        /// <summary>
        /// Creates a new font.
        /// </summary>
        /// <param name="name">The font name.</param>
        /// <param name="size">The font size, in points.</param>
        /// <param name="bold">Whether the text is bold.</param>
        /// <param name="autoScale">Whether the font is scaled with the chart.</param>
        /// <param name="italic">Whether the text is italic.</param>
        public XlFont(string name, int size, bool bold, bool autoScale, bool italic)
        {
            Name = name;
            Size = size;
            Bold = bold;
            AutoScale = autoScale;
            Italic = italic;
        }

        /// <summary>Gets this instance as a string</summary>
        public override string ToString()
        {
            return "{Name=" + Name + ", Size=" + Size + ", Bold=" + Bold + ", AutoScale=" + AutoScale + ", Italic=" + Italic + "}";
        }
    }
}
