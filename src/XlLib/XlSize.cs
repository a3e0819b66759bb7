namespace Garvirel.XlLib
{
    #region XlSize
    /// <summary>
    /// Stores the size of a block of cells, as a number of rows and columns.
    /// </summary>
    [System.SerializableAttribute()]
    public struct XlSize
    {
        #region XlSize_Fields
        /// <summary>
        /// Number of rows.
        /// </summary>
        public int Rows;

        /// <summary>
        /// Number of columns.
        /// </summary>
        public int Columns;
        #endregion

        #region XlSize_Methods
        /// <summary>
        /// Creates a new instance of the <see cref="XlSize" /> structure.
        /// </summary>
        /// <param name="rows">The number of rows.</param>
        /// <param name="columns">The number of columns.</param>
        public XlSize(int rows, int columns)
        {
            Rows = rows;
            Columns = columns;
        }
        #endregion
    }
    #endregion
}
