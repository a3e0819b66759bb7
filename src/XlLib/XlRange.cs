namespace Garvirel.XlLib
{
    #region XlRange
    /// <summary>
    /// Stores a rectangular range of cells, from the cell in its upper left corner to the cell in
    /// its lower right corner.
    /// </summary>
    [System.SerializableAttribute()]
    public class XlRange
    {
        #region XlRange_Fields
        /// <summary>
        /// Empty range.
        /// </summary>
        public static readonly XlRange Empty = new XlRange(XlCell.Empty, XlCell.Empty);

        /// <summary>
        /// The cell in the upper left corner of the range.
        /// </summary>
        public XlCell First;

        /// <summary>
        /// The cell in the lower right corner of the range.
        /// </summary>
        public XlCell Last;
        #endregion

        #region XlRange_Methods
        /// <summary>
        /// Creates a new instance of the <see cref="XlRange" /> class.
        /// </summary>
        /// <param name="first">The cell in the upper left corner of the range.</param>
        /// <param name="last">The cell in the lower right corner of the range.</param>
        public XlRange(XlCell first, XlCell last)
        {
            First = first;
            Last = last;
        }

        /// <summary>
        /// Provides a human-readable representation of this instance.
        /// </summary>
        /// <returns>A <see cref="T:System.String" />.</returns>
        public override string ToString() { return First + ":" + Last; }
        #endregion
    }
    #endregion
}
