/*
 * Gathers the year's valid vehicles from every manufacturer of the scenario's industry, in
 * manufacturer order. It writes them into one 13-column buffer per scenario and model year, which
 * the base class opens and closes.
 */
using System;
using System.Collections.Generic;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO.Reporting
{
   /// <summary>
   /// Class for export of the vehicle details: a worksheet per scenario and model year with a row
   /// per vehicle sold, its rated and on-road fuel economy on its primary fuel, and the technology
   /// the model added.
   /// </summary>
   public class XlVehicleDetailsReport : XlReportingBase
   {
      private Parameters _parameters;

      public XlVehicleDetailsReport(string path, OutputSettings outputSettings, XlUtilities templateFile, Parameters parameters)
         : base(path, outputSettings, templateFile, "vehicle-details")
      {
         _parameters = parameters;
      }

      protected override void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData)
      {
         List<Vehicle> vehicles = new List<Vehicle>();
         scenData.Manufacturers.ForEach(m => vehicles.AddRange(m.Vehicles.FindAll(v => v.IsValid(year.Index))));
         string sheetName = "Scenario " + scen.Index + ", Model Year " + year.ToString();
         // Rows 0 to 2 sit above the data, so the buffer takes three extra rows. The 13 columns
         // match the 13 entries of the values array below.
         OpenBuffer(sheetName, new XlSize(3 + vehicles.Count, 13));
         _buffer[0, 0] = "Vehicle Details (" + sheetName + ")";
         for (int i = 0; i < vehicles.Count; i++)
         {
            Vehicle.CDescription d = vehicles[i].Description;
            FuelType fuel = d.FuelShare.PrimaryFuel;
            List<int> added = new List<int>();
            // Collects the indexes of applied technologies, which are later joined as text such as
            // "0, 4, 7". An empty list gives empty text.
            for (int t = 0; t < vehicles[i].ModelData.TechApplied.Length; t++) { if (vehicles[i].ModelData.TechApplied[t]) { added.Add(t); } }
            // The rated fuel economy comes from the description and the on-road value from
            // Effects.GetVehcleFE. Both are read for the vehicle's primary fuel.
            object[] values = { d.Manufacturer, d.Code, d.Model, d.Nameplate, vehicles[i].RegClass.ToString(), d.TechnologyClass, d.Sales[year.Index],
               d.FuelEconomy[fuel], Effects.GetVehcleFE(vehicles[i], scen, year.Index, _parameters)[fuel], d.CurbWeight, d.Footprint,
               vehicles[i].ModelData.TechCost, string.Join(", ", added) };
            for (int c = 0; c < values.Length; c++) { _buffer[3 + i, c] = values[c]; }
         }
         CloseBuffer();
      }
   }
}
