using System;
using System.Reflection;

namespace Garvirel.Cafe.Settings
{
    #region Enumerations

    /// <summary>
    /// Specifies the compliance programs modeled.
    /// </summary>
    [Flags]
    public enum ComplianceProgram
    {
        CAFE = 1,
        CO2 = 2,
        CAFEAndCO2 = CAFE | CO2,
        Both = CAFEAndCO2
    }

    /// <summary>
    /// Provides tests of a <see cref="ComplianceProgram" /> value.
    /// </summary>
    public static class ComplianceProgramExtensions
    {
        /// <summary>Returns whether the CO2 program is modeled, alone or with CAFE.</summary>
        public static bool IsCO2(this ComplianceProgram value) { return (value & ComplianceProgram.CO2) != 0; }

        /// <summary>Returns whether both programs are modeled.</summary>
        public static bool IsCAFEAndCO2(this ComplianceProgram value) { return value == ComplianceProgram.CAFEAndCO2; }
    }

    /// <summary>Specifies how the dynamic economic model estimates sales.</summary>
    public enum SalesEstimator { FixedForecast, UserDefinedForecast, NominalForecast, PriceElasticity }

    /// <summary>Specifies how the dynamic economic model estimates fleet shares.</summary>
    public enum DfsModel { FixedFleetShares, UserDefinedShares, Experimental, PriceElasticity }

    /// <summary>Specifies how the dynamic economic model aggregates vehicles.</summary>
    public enum AggregationMode { ByBaselineRegClass }

    #endregion

    /// <summary>
    /// The runtime settings of a session, edited on the Runtime Settings panel: the years modeled and
    /// the options of each part of the model.
    /// </summary>
    [Serializable]
    public class RuntimeSettings
    {
        /// <summary>
        /// Initializes a new instance; with loadDefaults, with the light-duty defaults, otherwise with
        /// every value at zero.
        /// </summary>
        public RuntimeSettings(bool loadDefaults)
        {
            if (loadDefaults)
            {
                ComplianceProgram = ComplianceProgram.CAFE;
                AnalysisStartYear = TechStartYear = AlternativeStartYear = 2010;
                AnalysisEndYear = 2050;
                DfsSrIterations = 5;
                AssumedPaybackMiles = 35000;
                ConsumerBenefitsScale = 1;
                FatalityRateEstimates = Estimates.Average;
            }
        }

        /// <summary>
        /// Returns whether every setting equals that of another instance.
        /// </summary>
        public bool CompareTo(RuntimeSettings value)
        {
            foreach (PropertyInfo p in typeof(RuntimeSettings).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && !Equals(p.GetValue(this), p.GetValue(value))) { return false; }
            }
            return true;
        }

        /// <summary>Gets the light-duty defaults.</summary>
        public static RuntimeSettings DefaultSettings { get { return new RuntimeSettings(true); } }

        /// <summary>Gets the light-duty defaults for an EIS analysis, whose inputs run to 2060.</summary>
        public static RuntimeSettings DefaultLdEisSettings { get { return new RuntimeSettings(true) { AnalysisEndYear = 2060 }; } }

        public ComplianceProgram ComplianceProgram { get; set; }
        /// <summary>Gets or sets the first model year modeled.</summary>
        public int AnalysisStartYear { get; set; }
        /// <summary>Gets or sets the first model year in which technology is applied.</summary>
        public int TechStartYear { get; set; }
        public int AlternativeStartYear { get; set; }
        /// <summary>Gets or sets the last model year modeled.</summary>
        public int AnalysisEndYear { get; set; }
        public bool AllowCreditTrading { get; set; }
        public bool CapOffCycleCosts { get; set; }
        public bool UseInnovativeTechForLaborAnalysis { get; set; }
        public bool ExcludeBevFcvFromAnalysis { get; set; }
        public bool DynamicEconomicModeling { get; set; }
        public SalesEstimator SalesEstimator { get; set; }
        public SalesEstimator ReferenceSalesEstimator { get; set; }
        public double PriceElasticitySalesEstimatorMultiplier { get; set; }
        public DfsModel DfsModel { get; set; }
        public DfsModel ReferenceDfsModel { get; set; }
        public double PriceElasticityDfsModelCoefficient { get; set; }
        public AggregationMode DfsSrAggregationMode { get; set; }
        public int DfsSrIterations { get; set; }
        public bool DisableDynamicVmtModel { get; set; }
        public double AssumedPaybackMiles { get; set; }
        public Estimates FatalityRateEstimates { get; set; }
        /// <summary>Gets or sets the fraction of the consumer benefits counted, 1 for all.</summary>
        public double ConsumerBenefitsScale { get; set; }
        public bool CalcImplicitOpportunityCost { get; set; }
        public bool CalcCommercialOpportunityCost { get; set; }
        public double CommercialShareLD { get; set; }
        public bool UseDomesticOnlyUpstream { get; set; }
    }
}
