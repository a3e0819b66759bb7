using System;
using System.Text.RegularExpressions;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Registry;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO.Reporting
{
   /// <summary>
   /// Class for export of an owner or societal cost (discounted) by calendar and model year, laid out
   /// as the effects by calendar year: one worksheet for all vehicles and one per regulatory class.
   /// </summary>
   public class XlSocietalCostsDetails : XlEffectsByCalendarYear
   {
      private OSCParameter _oscParam;

      /// <summary>
      /// Construct an XlSocietalCostsDetails object; the effects parameter the base class takes is
      /// replaced by the cost, through the overrides below.
      /// </summary>
      public XlSocietalCostsDetails(string path, OutputSettings outputSettings, XlUtilities templateFile, OSCParameter oscParam,
         int minYear, int maxYear, bool isMfr, string mfrName)
         : base(path, outputSettings, templateFile, EffectsParameter.AnnualVMT, minYear, maxYear, isMfr, mfrName)
      {
         _oscParam = oscParam;
      }

      /// <summary>
      /// Returns the cost's yearly values, by vehicle age, from the discounted costs.
      /// </summary>
      protected override RCDouble[] GetParameterValues(EffectsData data)
      {
         return (RCDouble[])typeof(EffectsData.OwnerAndSocietalCosts).GetField("Annual" + _oscParam).GetValue(data.DiscountedOwnerAndSocietalCosts);
      }

      protected override string GetParameterTitle()
      {
         return GetPreferredReportTitle(_oscParam);
      }

      /// <summary>
      /// Returns the cost's name in words, such as "Pre Tax Fuel Cost" or "Emissions Costs CO2".
      /// </summary>
      internal static string GetPreferredReportTitle(OSCParameter oscParam)
      {
         return Regex.Replace(oscParam.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
      }
   }
}
