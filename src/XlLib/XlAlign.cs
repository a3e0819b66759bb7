namespace Garvirel.XlLib
{
    /// <summary>
    /// Specifies the horizontal alignment of text, by its Excel value.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XlHAlign
    {
        /// <summary>Centered.</summary>
        Center = -4108
    }

    /// <summary>
    /// Specifies the vertical alignment of text, by its Excel value.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XlVAlign
    {
        /// <summary>Centered.</summary>
        Center = -4108
    }

    /// <summary>
    /// Stores the horizontal and vertical alignment of text.
    /// </summary>
    [System.SerializableAttribute()]
    public class XlTextAlignment
    {
        /// <summary>Horizontal alignment.</summary>
        public XlHAlign HAlign;
        /// <summary>Vertical alignment.</summary>
        public XlVAlign VAlign;

        /// <summary>
        /// Creates a new instance of the <see cref="XlTextAlignment" /> class.
        /// </summary>
        /// <param name="hAlign">The horizontal alignment.</param>
        /// <param name="vAlign">The vertical alignment.</param>
        public XlTextAlignment(XlHAlign hAlign, XlVAlign vAlign)
        {
            HAlign = hAlign;
            VAlign = vAlign;
        }

        /// <summary>Gets this instance as a string</summary>
        public override string ToString() { return "{HAlign=" + HAlign + ", VAlign=" + VAlign + "}"; }
    }
}
