/*
 * Reads tailpipe emission rates from a workbook that has one worksheet per pollutant, and stores
 * them in a new EISTailpipeEmissions held in _value. ParseInternal finds each of 13 sheets by name
 * and passes their positions to VerifyIndexes. It then gives each sheet position, with that
 * pollutant's Emissions object, to ParseEmissionRatesSheet. That method activates the sheet and
 * copies fixed cell blocks for three fuels and two vehicle classes into the Emissions arrays.
 */
using Garvirel.Cafe.EIS.Settings;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.EIS.IO.InputParsers
{
    #region XlEISTailpipeEmissionRatesParser_Implementation

    internal sealed class XlEISTailpipeEmissionRatesParser : XlEISParser
    {
        /// <summary>
        /// Holds the result of the last parse; ParseInternal replaces it with a new object each
        /// time.
        /// </summary>
        internal EISTailpipeEmissions _value;

        #region XlEIS_TailpipeEmissionRatesParser

        internal XlEISTailpipeEmissionRatesParser(string path, string password)
            : base(path, password, true)
        { }

        #endregion

        #region XlEIS_TailpipeEmissionRatesParser_Methods

        protected override void ParseInternal()
        {
            _value = new EISTailpipeEmissions();

            string[] sheets = SheetNames;

            // The order of these names must match the order of the fields read below, because
            // names[j] fills indexes[j]; for example, indexes[4] (ACT) feeds _acetaldehyde.
            string[] names = new string[] { "CO", "VOC", "NOX", "PM", "ACT", "ACR", "BNZ", "BTD", "FRM", "CH4", "DPM", "MTBE", "N2O" };

            // -1 marks a pollutant whose sheet has not been matched.
            int[] indexes = new int[names.Length];
            for (int i = 0; i < indexes.Length; i++)
                indexes[i] = -1;

            for (int i = 0; i < sheets.Length; i++)
                for (int j = 0; j < names.Length; j++)
                    if (Interaction.StringCompare(sheets[i], names[j], true))
                    {
                        indexes[j] = i;
                        // The break leaves only the inner loop. A sheet takes the first name it
                        // matches, and if two sheets match the same name, the later sheet's
                        // position wins.
                        break;
                    }

            VerifyIndexes(indexes, names);
            ParseEmissionRatesSheet(indexes[0], _value._co);
            ParseEmissionRatesSheet(indexes[1], _value._voc);
            ParseEmissionRatesSheet(indexes[2], _value._nox);
            ParseEmissionRatesSheet(indexes[3], _value._pm);
            ParseEmissionRatesSheet(indexes[4], _value._acetaldehyde);
            ParseEmissionRatesSheet(indexes[5], _value._acrolein);
            ParseEmissionRatesSheet(indexes[6], _value._benzene);
            ParseEmissionRatesSheet(indexes[7], _value._butadiene);
            ParseEmissionRatesSheet(indexes[8], _value._formaldehyde);
            ParseEmissionRatesSheet(indexes[9], _value._ch4);
            ParseEmissionRatesSheet(indexes[10], _value._dpm);
            ParseEmissionRatesSheet(indexes[11], _value._mtbe);
            ParseEmissionRatesSheet(indexes[12], _value._n2o);
        }

        private void ParseEmissionRatesSheet(int index,
            EISTailpipeEmissions.Emissions em)
        {
            // GetDouble takes only a row and a column, so which sheet it reads depends on this
            // activation.
            ActivateWorksheet(index);
            // ny is 2011 - 1975 + 2 = 38, so y runs from 1 to 37, giving 37 year columns. Rows 4
            // to 39 give 36 rows, stored at positions 0 to 35.
            const int fromYear = 1975, toYear = 2011, ny = toYear - fromYear + 2;
            for (int r = 4; r < 40; r++)
                for (int y = 1; y < ny; y++)
                {
                    // Fuels are stacked down the sheet 39 rows apart: Gasoline in rows 4-39,
                    // Diesel in 43-78, Ethanol85 in 82-117. Each array is indexed by year column
                    // first, then by row.
                    em.Gasoline.LDV[y - 1][r - 4] = GetDouble(r, y);
                    em.Diesel.LDV[y - 1][r - 4] = GetDouble(r + 39, y);
                    em.Ethanol85.LDV[y - 1][r - 4] = GetDouble(r + 78, y);

                    // The LDT block is offset ny + 1 = 39 columns to the right and covers columns
                    // 40 to 76, so columns 38 and 39 are not read.
                    em.Gasoline.LDT[y - 1][r - 4] = GetDouble(r, y + ny + 1);
                    em.Diesel.LDT[y - 1][r - 4] = GetDouble(r + 39, y + ny + 1);
                    em.Ethanol85.LDT[y - 1][r - 4] = GetDouble(r + 78, y + ny + 1);
                }
        }

        #endregion
    }

    #endregion
}
