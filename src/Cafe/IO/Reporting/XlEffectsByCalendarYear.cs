/*
 * Builds a calendar-year report of one effects parameter, either for the industry or for one
 * manufacturer named at construction. ParseData_Internal is called with a model year. It finds the
 * manufacturer, then adds that year's values into five grids in _value: all vehicles plus the four
 * classes in BufNames. On the call for _maxYear it writes each grid to its own worksheet. The
 * parameter lookups are virtual; with the base versions, only AnnualVMT produces data or a title.
 */
using System;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO.Reporting
{
    #region XlEffectsByCalendarYear_Implementation

    public class XlEffectsByCalendarYear : XlReportingBase
    {
        /// <summary>
        /// Grid rows 0 to 61 hold calendar years counted from _minYear. Row NumCYRows + 1 = 63
        /// collects each model year's total.
        /// </summary>
        private const int StartRow = 5, NumCYRows = 62;
        private const int BufCount = 5;

        #region Fields
        private EffectsParameter _effParam;
        private int _minYear;
        private int _maxYear;
        private int _minCY;
        private int _maxCY;
        private bool _isMfr;
        private string _mfrName;
        private int _mfrIndex;
        private double[][,] _value;
        /// <summary>
        /// Index 0 is the all-vehicle grid; its empty name leaves that sheet named for the scenario
        /// alone.
        /// </summary>
        private static readonly string[] BufNames = new string[] { "", "Domestic Auto", "Imported Auto", "Light Truck", "Unregulated" };
        #endregion

        #region XlEffectsByCalendarYear

        public XlEffectsByCalendarYear(string path,
            OutputSettings outputSettings,
            XlUtilities templateFile, EffectsParameter effParam,
            int minYear, int maxYear, bool isMfr, string mfrName)
            : base(path, outputSettings, templateFile, "effects-by-calendar-year")
        {
            _effParam = effParam;
            _minYear = minYear;
            _maxYear = maxYear;
            _minCY = minYear;
            // _maxCY is set here but is not read anywhere.
            _maxCY = minYear + XlEffectsByCalendarYear.NumCYRows;
            _isMfr = isMfr;
            _mfrName = mfrName;
            _mfrIndex = -1;
            _value = new double[BufCount][,];
            int ny = _maxYear - _minYear + 1;
            // Each grid has 64 rows and one column per model year; for example, years 2010 to 2020
            // give 11 columns.
            for (int n = 0; n < BufCount; n++) _value[n] = new double[NumCYRows + 2, ny];
        }
        #endregion

        #region XlEffectsByMY_Methods properties

        protected override void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, 
            Industry baseData, Industry ppData)
        {
            if (_isMfr)
            {
                int n = scenData.ManufacturerCount;

                // A matching name overwrites _mfrIndex on every match, so the last matching
                // manufacturer wins. The index is looked up again in each model year.
                _mfrIndex = -1;
                for (int i = 0; i < n; i++)
                    if (scenData.Manufacturers[i].Description.Name == _mfrName)
                        _mfrIndex = i;
            }
            // A model year in which the named manufacturer is not found adds nothing.
            if (!_isMfr || _mfrIndex != -1)
                ComputeEffectsValue(year, scenData);
            // Sheets are written only on the call whose year equals _maxYear, using whatever has
            // been summed up to then.
            if (year.Year == _maxYear)
                WriteBuffers(scen);
        }

        private void ComputeEffectsValue(ModelYear year, Industry scenData)
        {
            EffectsData data = _isMfr ? scenData.Manufacturers[_mfrIndex].EffectsData : scenData.EffectsData;
            RCDouble[] values = GetParameterValues(data);
            if (values == null)
                return;

            // Both offsets start at the model year, so the value m years after a model year lands
            // on calendar row cY + m.
            int mY = year.Year - _minYear;
            int cY = year.Year - _minYear;

            int tX = XlEffectsByCalendarYear.NumCYRows + 1;

            int n = values.Length;
            for (int m = 0; m < n; m++)
            {
                // Offsets past the last row collapse into row 61. For example, with _minYear 2010,
                // model year 2015 and m = 60, 5 + 60 = 65 is clamped to 61.
                int mcY = Math.Min(cY + m, XlEffectsByCalendarYear.NumCYRows - 1);
                RCDouble val = values[m];
                _value[0][mcY, mY] += val.TotalAll;
                _value[1][mcY, mY] += val.DomesticAuto;
                _value[2][mcY, mY] += val.ImportedAuto;
                _value[3][mcY, mY] += val.LightTruck;
                _value[4][mcY, mY] += val.Unregulated;

                // Every value is also added to row 63, so the total is the sum over all m
                // regardless of the clamping above.
                _value[0][tX, mY] += val.TotalAll;
                _value[1][tX, mY] += val.DomesticAuto;
                _value[2][tX, mY] += val.ImportedAuto;
                _value[3][tX, mY] += val.LightTruck;
                _value[4][tX, mY] += val.Unregulated;
            }
        }

        private void WriteBuffers(Scenario scen)
        {
            string titleCaseParam = GetParameterTitle();
            // Without a title, no sheet is written.
            if (titleCaseParam == null)
                return;

            for (int b = 0; b < BufCount; b++)
            {
                string wsName = "Scenario " + scen.Index + (b == 0 ? "" : ", " + BufNames[b]);
                // Each sheet is sized 138 rows by one column per model year plus the label column.
                OpenBuffer(wsName, new XlSize(138, _maxYear - _minYear + 2));

                // PREPARE THE TWO STRINGS FOR TITLE CASE
                string descr = Interaction.GetTitleCase(scen.Description.Substring(0, Math.Min(31 - titleCaseParam.Length,
                    scen.Description.Length)));

                // The description kept above is cut to 31 minus the title's length; for example,
                // "VMT" leaves 28 characters. "..." is appended only when the description was cut.
                string scenOnly = "Scenario " + scen.Index + " -- " + descr + (descr.Length < scen.Description.Length ? "..." : "");
                string scenAndInd = _isMfr ? titleCaseParam + " by Calendar Year for " + Interaction.GetTitleCase(_mfrName, 4) + " (" + scenOnly + ")" :
                      titleCaseParam + " by Calendar Year for the Industry (" + scenOnly + ")";

                _buffer[0, 0] = scenAndInd;
                // For example, buffer 3 gives "Light Trucks".
                string vehType = (b == 4) ? "Unregulated Vehicles" : (b == 0) ? "All Vehicles" : (BufNames[b] + "s");

                _buffer[2, 0] = titleCaseParam + " for " + vehType + " (thousands)";

                for (int y = _minYear; y <= _maxYear; y++)
                {
                    int c = 1 + y - _minYear;

                    // Row 4 holds the model-year headings, rows 5 to 66 take grid rows 0 to 61,
                    // and row 68 takes the total row.
                    _buffer[4, c] = y;

                    for (int r = 0; r < XlEffectsByCalendarYear.NumCYRows; r++)
                        _buffer[5 + r, c] = _value[b][r, y - _minYear];

                    _buffer[68, c] = _value[b][XlEffectsByCalendarYear.NumCYRows + 1, y - _minYear];
                }
                CloseBuffer(false, XlRange.Empty);
            }
        }

        protected virtual RCDouble[] GetParameterValues(EffectsData data)
        {
            // Only AnnualVMT is mapped here. Returning null for any other parameter makes
            // ComputeEffectsValue skip the year.
            if (_effParam == EffectsParameter.AnnualVMT)
                return data.AnnualVMT;
            return null;
        }

        protected virtual string GetParameterTitle()
        {
            return GetPreferredReportTitle(_effParam);
        }

        /// <summary>
        /// Static, so the title can be looked up without a report instance; it gives null for every
        /// parameter except AnnualVMT.
        /// </summary>
        internal static string GetPreferredReportTitle(EffectsParameter effParam)
        {
            if (effParam == EffectsParameter.AnnualVMT)
                return "VMT";
            return null;
        }
        #endregion
    }

    #endregion
}
