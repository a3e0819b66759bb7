using System;
using System.Collections.Generic;

using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.IO.InputParsers
{
   /// <summary>
   /// Reads the technologies input: the "Technologies" worksheet gives, one row per technology and
   /// technology class it applies to, the year it is available, its fuel-consumption improvement, its
   /// cost, loss of value and weight change; the "Synergies" worksheet gives the synergies between two technologies in a class.
   /// </summary>
   internal sealed class XlTechnologiesParser : XlParser
   {
      #region Fields

      internal List<Technology> _techList = null;

      #endregion

      #region Constructors

      internal XlTechnologiesParser(string path, string password)
         : base(path, password, true)
      {
      }

      #endregion

      #region Methods

      /// <summary>
      /// Every technology index has an entry in the list, in index order; a technology is applicable
      /// only in the classes the worksheet lists it for. The list is assigned only when no errors
      /// occurred.
      /// </summary>
      protected override void ParseInternal()
      {
         List<Technology> techs = new List<Technology>(TechnologyIndexes.TechnologyCount);
         for (int i = 0; i < TechnologyIndexes.TechnologyCount; i++)
         {
            techs.Add(new Technology(i, null));
         }

         if (this.ActivateRequiredWorksheet("Technologies"))
         {
            int[] c = this.FindColumns(0, new string[] { "Index", "Name", "Technology Class", "Year Available",
               "Fuel Consumption Improvement", "Cost", "Loss of Value", "Weight Change" });
            for (int row = 1; row < this.Rows; row++)
            {
               TechnologyClass techClass;
               Technology tech = this.GetTechnology(techs, row, c[0], c[2], out techClass);
               if (tech == null)
               {
                  continue;
               }
               tech._name = this.GetString(row, c[1]);
               Technology.ClassValues values = tech[techClass];
               values.Applicable = true;
               values.YearAvailable = this.GetInt32(row, c[3]);
               values.FuelConsumptionImprovement = this.GetDouble(row, c[4]);
               values.Cost = this.GetDouble(row, c[5]);
               values.LossOfValue = this.GetDouble(row, c[6]);
               values.WeightChange = this.GetDouble(row, c[7]);
               if (!ModelYear.IsValid(values.YearAvailable))
               {
                  this.LogError("Technologies, row " + (row + 1) + ":  Year Available is not valid.");
               }
            }
         }

         if (this.ActivateRequiredWorksheet("Synergies"))
         {
            int[] c = this.FindColumns(0, new string[] { "Index", "Technology Class", "Other Index", "Synergy", "Synergy Type" });
            for (int row = 1; row < this.Rows; row++)
            {
               TechnologyClass techClass;
               Technology tech = this.GetTechnology(techs, row, c[0], c[1], out techClass);
               int other = this.GetInt32(row, c[2]);
               SynergyType type;
               if (tech == null)
               {
                  continue;
               }
               if (!Enum.TryParse(this.GetString(row, c[4]).Replace(" ", ""), true, out type) || !Enum.IsDefined(typeof(SynergyType), type))
               {
                  this.LogError("Synergies, row " + (row + 1) + ":  Synergy Type is not valid.");
               }
               tech.Synergies[techClass].SetSynergy(other, this.GetDouble(row, c[3]), type);
            }
         }

         if (!this.HasErrors)
         {
            this._techList = techs;
         }
      }

      /// <summary>
      /// Returns the technology that the row names by index, or null for a blank row or, with an
      /// error logged, for an index or technology class that is not valid.
      /// </summary>
      private Technology GetTechnology(List<Technology> techs, int row, int indexColumn, int classColumn, out TechnologyClass techClass)
      {
         techClass = 0;
         if (this.GetString(row, indexColumn) == string.Empty)
         {
            return null;
         }
         int index = this.GetInt32(row, indexColumn);
         if (index < 0 || index >= TechnologyIndexes.TechnologyCount)
         {
            this.LogError(this.GetString(row, indexColumn) + " is not a valid technology index.");
         }
         else if (!Technology.TryParseClass(this.GetString(row, classColumn), out techClass))
         {
            this.LogError(this.GetString(row, classColumn) + " is not a valid technology class.");
         }
         else
         {
            return techs[index];
         }
         return null;
      }

      #endregion
   }
}
