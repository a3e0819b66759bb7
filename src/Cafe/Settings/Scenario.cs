/*
 * Holds one scenario's settings: an index, a description, and parallel per-year arrays for auto
 * (pc) and light-truck (lt) function types, coefficients, minimum standards and AC adjustments.
 * Index 0 marks the baseline. Both Clone and the prototype constructor go through CloneTo. CloneTo
 * allocates new arrays sized from _ltCoefficients and copies them element by element, so a copy
 * shares no array with its source. The properties return the stored arrays themselves.
 */
using System;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.Settings
{
    #region Scenario_Implementation

    [Serializable]
    public sealed class Scenario : ICloneable
    {

        private int _index;
        private bool _isBaseline;

        /// <summary>
        /// These arrays are indexed by the year position m used in CloneTo; the coefficient grids
        /// are indexed [coefficient, year].
        /// </summary>
        internal string _description;
        internal string[] _regMerging;
        internal int[] _multiFuelCAFE;
        internal int[] _pcFunctionType;
        internal double[,] _pcCoefficients;
        internal double[] _pcMinStndMpg;
        internal double[] _pcMinStndPct;
        internal int[] _ltFunctionType;
        internal double[,] _ltCoefficients;
        internal double[] _ltMinStndMpg;
        internal double[] _ltMinStndPct;
        internal bool[] _includeAC;
        internal double[] _pcACAdj;
        internal double[] _pcACCost;
        internal double[] _ltACAdj;
        internal double[] _ltACCost;

        /// <summary>
        /// Within this class, only Clone calls this constructor, and CloneTo then fills every
        /// field.
        /// </summary>
        private Scenario() { }

        /// <summary>
        /// Sets only the index and the baseline flag; the description and the arrays stay null.
        /// </summary>
        internal Scenario(int index)
        {
            _index = index;
            // Index 0 is always the baseline.
            _isBaseline = index == 0;
        }

        public Scenario(Scenario prototype, int newIndex, string newDescription)
        {
            // Copies everything from the prototype, including its index and description, before
            // the new values replace them.
            prototype.CloneTo(this);
            _index = newIndex;
            _isBaseline = newIndex == 0;
            // A null or empty description keeps the prototype's. For example, new Scenario(s, 0,
            // "") yields a baseline that carries s's text.
            if (newDescription != null && newDescription != "")
                _description = newDescription;
        }

        object ICloneable.Clone() { return Clone(); }

        public Scenario Clone()
        {
            Scenario sn = new Scenario();
            CloneTo(sn);
            return sn;
        }

        private void CloneTo(Scenario sn)
        {
            sn._index = _index;
            sn._isBaseline = _isBaseline;
            sn._description = _description;
            // Sizes come only from _ltCoefficients: nc is its first dimension and ny its second.
            // Every other array is read for ny entries.
            int nc = _ltCoefficients.GetUpperBound(0) + 1;
            int ny = _ltCoefficients.GetUpperBound(1) + 1;
            sn._regMerging = new string[ny];
            sn._multiFuelCAFE = new int[ny];
            sn._pcFunctionType = new int[ny];
            sn._pcCoefficients = new double[nc, ny];
            sn._pcMinStndMpg = new double[ny];
            sn._pcMinStndPct = new double[ny];
            sn._ltFunctionType = new int[ny];
            sn._ltCoefficients = new double[nc, ny];
            sn._ltMinStndMpg = new double[ny];
            sn._ltMinStndPct = new double[ny];
            sn._includeAC = new bool[ny];
            sn._pcACAdj = new double[ny];
            sn._pcACCost = new double[ny];
            sn._ltACAdj = new double[ny];
            sn._ltACCost = new double[ny];

            // Because elements are copied into new arrays, a later change to either scenario's
            // arrays does not reach the other.
            for (int m = 0; m < ny; m++)
            {
                sn._regMerging[m] = _regMerging[m];
                sn._multiFuelCAFE[m] = _multiFuelCAFE[m];
                sn._pcFunctionType[m] = _pcFunctionType[m];
                sn._pcMinStndMpg[m] = _pcMinStndMpg[m];
                sn._pcMinStndPct[m] = _pcMinStndPct[m];
                sn._ltFunctionType[m] = _ltFunctionType[m];
                sn._ltMinStndMpg[m] = _ltMinStndMpg[m];
                sn._ltMinStndPct[m] = _ltMinStndPct[m];
                sn._includeAC[m] = _includeAC[m];
                sn._pcACAdj[m] = _pcACAdj[m];
                sn._pcACCost[m] = _pcACCost[m];
                sn._ltACAdj[m] = _ltACAdj[m];
                sn._ltACCost[m] = _ltACCost[m];
                for (int n = 0; n < nc; n++)
                {
                    sn._pcCoefficients[n, m] = _pcCoefficients[n, m];
                    sn._ltCoefficients[n, m] = _ltCoefficients[n, m];
                }
            }
        }

        public override string ToString()
        {
            return _index + ". " + Interaction.GetTitleCase(_description);
        }

        public string ToString(int descrLength)
        {
            int n = _description.Length;
            // truncated is true when the text gets cut. For example, a length of 10 on a
            // 20-character description keeps 7 characters plus " ...".
            bool truncated = descrLength < n;
            // When descrLength is at least the description's length, the whole text is kept and no
            // " ..." is added.
            descrLength = truncated ? descrLength - 3 : n;

            string result = Interaction.GetTitleCase(_description.Substring(0, descrLength));
            if (truncated)
                result = result + " ...";

            return _index + ". " + result;
        }
        #region Properties

        // COMMON
        public int Index { get { return _index; } }

        public bool IsBaseline { get { return _isBaseline; } }

        public string Description { get { return _description; } }

        /// <summary>
        /// Array properties return the stored arrays, not copies, so writing through them changes
        /// this scenario.
        /// </summary>
        public string[] RegulatoryMerging { get { return _regMerging; } }

        public int[] MultiFuelCAFE { get { return _multiFuelCAFE; } }

        public int[] AutoFunctionType { get { return _pcFunctionType; } }

        /// <summary>
        /// Indexed [coefficient, year position], like _pcCoefficients.
        /// </summary>
        public double[,] AutoCoefficients { get { return _pcCoefficients; } }

        public double[] AutoMinStndMpg { get { return _pcMinStndMpg; } }

        public double[] AutoMinStndPct { get { return _pcMinStndPct; } }

        public int[] LtFunctionType { get { return _ltFunctionType; } }

        public double[,] LtCoefficients { get { return _ltCoefficients; } }

        public double[] LtMinStndMpg { get { return _ltMinStndMpg; } }

        public double[] LtMinStndPct { get { return _ltMinStndPct; } }

        public bool[] IncludeAC { get { return _includeAC; } }

        public double[] PCACAdj { get { return _pcACAdj; } }

        public double[] PCACCost { get { return _pcACCost; } }

        public double[] LTACAdj { get { return _ltACAdj; } }

        public double[] LTACCost { get { return _ltACCost; } }
        #endregion

    }

    #endregion
}
