namespace Garvirel.XlLib
{
    #region XlCell
    /// <summary>
    /// Stores a cell row and column.
    /// </summary>
    /// <version>1.0 2.2002</version>
    [System.SerializableAttribute()]
    public struct XlCell
    {
        #region XlCell_Fields
        /// <summary>
        /// Empty cell.
        /// </summary>
        public static readonly XlCell Empty = new XlCell(0, 0);

        /// <summary>
        /// Row index.
        /// </summary>
        public int Row;

        /// <summary>
        /// Column index.
        /// </summary>
        public int Column;
        #endregion

        #region XlCell_Methods
        /// <summary>
        /// Creates a new instance of the <see cref="XlCell" /> structure.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        public XlCell(int row, int column)
        {
            Row = row;
            Column = column;
        }

        /// <summary>
        /// Provides a human-readable representation of this instance.
        /// </summary>
        /// <returns>A <see cref="T:System.String" />.</returns>
        public override string ToString() { return "(" + Row + ", " + Column + ")"; }
        #endregion

        #region XlCell_Properties
        /// <summary>
        /// Gets a value indicating whether this instance is empty or not.
        /// </summary>
        public bool IsEmpty
        {
            // Empty means (0, 0) exactly. A cell with only one coordinate at zero is neither empty
            // nor valid.
            get { return Row == 0 && Column == 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid or not.
        /// </summary>
        public bool IsValid
        {
            // Row and column must both be at least 1. Zero or a negative value in either makes the
            // cell invalid.
            get { return Row > 0 && Column > 0; }
        }
        #endregion
    }

    #endregion
}
