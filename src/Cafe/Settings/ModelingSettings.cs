using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Garvirel.Cafe.Settings
{
    /// <summary>
    /// The input workbooks of a session, and whether they are opened with a password.
    /// </summary>
    [Serializable]
    public class InputSettings
    {
        public bool EncryptInput;
        public string InputPassword = string.Empty;
        public string MarketDataFile, TechnologiesFile, ParametersFile, TailpipeEmissionsFile, ScenariosFile;
        public DateTime MarketDataTimestamp, TechnologiesTimestamp, ParametersTimestamp, TailpipeEmissionsTimestamp, ScenariosTimestamp;
    }

    /// <summary>
    /// Where the reports of a session are written, and which are written.
    /// </summary>
    [Serializable]
    public class OutputSettings
    {
        public string OutputPath;
        public bool GenerateTechnologyUtilizationSummary = true, GenerateIndustryComplianceSummary = true, GenerateIndustryEffectsSummary = true,
            GenerateIndustryEffectsDetails = true, GenerateIndustrySocietalCostsDetails = true, GenerateManufacturerComplianceSummary = true,
            GenerateVehicleDetailsReport = true;
    }

    /// <summary>
    /// The forecasts that modeling uses, and the operating modes that the operating modes panel edits.
    /// </summary>
    [Serializable]
    public class OperatingModes
    {
        public Estimates FuelPriceEstimates = Estimates.Average;
        public CO2Estimates CO2Estimates = CO2Estimates.Average;
        public int StartYear, LastCreditTradingYear;
        public ComplianceProgram ComplianceProgram = ComplianceProgram.CAFE;
        public bool AllowCreditTrading, FleetAnalysis, DynamicFleetShare, DynamicScrappage;
        public double ConsumerBenefitsScale = 1;
    }

    /// <summary>
    /// Values that replace those of the parameters input.
    /// </summary>
    [Serializable]
    public class ParametersOverrides
    {
        /// <summary>Whether the consumer benefits are scaled by ConsumerBenefits.</summary>
        public bool ScaleConsumerBenefits;
        /// <summary>The fraction of the consumer benefits that is counted.</summary>
        public double ConsumerBenefits = 1;
    }

    /// <summary>
    /// Everything a session models with: the loaded inputs and the settings of each part.
    /// </summary>
    [Serializable]
    public class ModelingSettings
    {
        private InputSettings _inputSettings = new InputSettings();
        private OutputSettings _outputSettings = new OutputSettings();
        private OperatingModes _operatingModes = new OperatingModes();
        private ParametersOverrides _parametersOverrides = new ParametersOverrides();
        private List<Technology> _technologies;
        private Parameters _parameters;
        private TailpipeEmissions _tailpipeEmissions;
        private List<Scenario> _scenarios;
        private Dictionary<Type, object> _runtimeSettings = new Dictionary<Type, object>();
        private RuntimeSettings _runtime = RuntimeSettings.DefaultSettings;

        /// <summary>
        /// Returns a deep copy, which modeling can change without touching these settings.
        /// </summary>
        public ModelingSettings Clone()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, this);
                ms.Position = 0;
                return (ModelingSettings)bf.Deserialize(ms);
            }
        }

        /// <summary>
        /// Adds a new instance of the runtime settings of a compliance model, unless one is held and
        /// replace is false.
        /// </summary>
        public void AddCustomRuntimeSettings(Type type, bool replace)
        {
            if (replace || !_runtimeSettings.ContainsKey(type))
            {
                _runtimeSettings[type] = Activator.CreateInstance(type);
            }
        }

        /// <summary>
        /// Removes the runtime settings of a compliance model.
        /// </summary>
        public void RemoveCustomRuntimeSettings(Type type)
        {
            _runtimeSettings.Remove(type);
        }

        /// <summary>
        /// Returns the runtime settings of a compliance model, or null if none are held.
        /// </summary>
        public object GetRuntimeSettings(Type type)
        {
            object value;
            return _runtimeSettings.TryGetValue(type, out value) ? value : null;
        }

        public InputSettings InputSettings { get { return _inputSettings; } }

        public OutputSettings OutputSettings { get { return _outputSettings; } }

        public OperatingModes OperatingModes { get { return _operatingModes; } }

        public ParametersOverrides ParametersOverrides { get { return _parametersOverrides; } }

        public List<Technology> Technologies { get { return _technologies; } set { _technologies = value; } }

        public Parameters Parameters { get { return _parameters; } set { _parameters = value; } }

        public TailpipeEmissions TailpipeEmissions { get { return _tailpipeEmissions; } set { _tailpipeEmissions = value; } }

        public List<Scenario> Scenarios { get { return _scenarios; } set { _scenarios = value; } }

        /// <summary>Gets the runtime settings that the Runtime Settings panel edits.</summary>
        public RuntimeSettings RuntimeSettings { get { return _runtime; } }
    }
}
