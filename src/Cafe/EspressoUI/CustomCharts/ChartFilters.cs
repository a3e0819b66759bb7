/*
 * Flattens chart compliance figures into a double array and steps a regulatory-class filter index
 * for charts. ComplianceStatistics.ToArray uses the EnumExtensions bit tests to pick metric
 * groups, and CountMetrics sizes the array from the same tests. ChartFilters.CycleRegClasses moves
 * an index through RegClasses, wrapping at the ends and skipping classes that the given vehicle
 * flags do not cover.
 */
using System;
using System.Linq;
using Garvirel.Cafe.Generic;

namespace Garvirel.Cafe.EspressoUI.CustomCharts
{
	[Serializable]
	internal struct ComplianceStatistics
	{
		/// <summary>
		/// Never assigned, so it is the default struct with every property at zero.
		/// </summary>
		public static readonly ComplianceStatistics Empty;

		public double[] ToArray()
		{
			return this.ToArray(ComplianceMetrics.All);
		}

		/// <summary>
		/// Writes the selected groups in a fixed order: the three CAFE values, the three CO2
		/// values, costs, then benefits; unselected groups leave no gap. For example, CO2Values
		/// with Benefits gives five entries: CO2Standard, CO2Rating, CO2Shortfall, FuelSavings,
		/// CO2Savings.
		/// </summary>
		public double[] ToArray(ComplianceMetrics metrics)
		{
			double[] values = new double[CountMetrics(metrics)];

			int index = 0;
			if (metrics.HasCAFEValues())
			{
				values[index++] = this.Standard;
				values[index++] = this.CAFE;
				values[index++] = this.Shortfall;
			}
			if (metrics.HasCO2Values())
			{
				values[index++] = this.CO2Standard;
				values[index++] = this.CO2Rating;
				values[index++] = this.CO2Shortfall;
			}
			if (metrics.HasCosts())
			{
				values[index++] = this.Fines;
				values[index++] = this.Costs;
			}
			if (metrics.HasBenefits())
			{
				values[index++] = this.FuelSavings;
				values[index++] = this.CO2Savings;
			}
			return values;
		}

		/// <summary>
		/// Each count must equal the number of assignments in the matching block of ToArray,
		/// because CountMetrics sizes the array from these values.
		/// </summary>
		private const int CAFEValuesCount = 3;
		private const int CO2ValuesCount = 3;
		private const int CostsCount = 2;
		private const int BenefitsCount = 2;

		private int CountMetrics(ComplianceMetrics metrics)
		{
			int count = 0;
			if (metrics.HasCAFEValues())
				count += CAFEValuesCount;
			if (metrics.HasCO2Values())
				count += CO2ValuesCount;
			if (metrics.HasCosts())
				count += CostsCount;
			if (metrics.HasBenefits())
				count += BenefitsCount;

			return count;
		}

		public double Standard { get; set; }
		public double CAFE { get; set; }
		public double Shortfall { get; set; }
		public double CO2Standard { get; set; }
		public double CO2Rating { get; set; }
		public double CO2Shortfall { get; set; }
		public double Fines { get; set; }
		public double Costs { get; set; }
		public double FuelSavings { get; set; }
		public double CO2Savings { get; set; }
	}

	[Serializable]
	internal static class EnumExtensions
	{
		/// <summary>
		/// True only when every bit of value is set in metrics, so a combined value needs all its
		/// flags; a zero value always gives true.
		/// </summary>
		public static bool Contains(this ComplianceMetrics metrics, ComplianceMetrics value)
		{
			return (metrics & value) == value;
		}

		public static bool HasCAFEValues(this ComplianceMetrics metrics)
		{
			return metrics.Contains(ComplianceMetrics.CAFEValues);
		}

		public static bool HasCO2Values(this ComplianceMetrics metrics)
		{
			return metrics.Contains(ComplianceMetrics.CO2Values);
		}

		public static bool HasCosts(this ComplianceMetrics metrics)
		{
			return metrics.Contains(ComplianceMetrics.Costs);
		}

		public static bool HasBenefits(this ComplianceMetrics metrics)
		{
			return metrics.Contains(ComplianceMetrics.Benefits);
		}
	}

	[Serializable]
	internal static class ChartFilters
	{
		public static int RegClassCount = 4;
		/// <summary>
		/// Has RegClassCount entries, one per position the cycling index can reach in RegClasses.
		/// </summary>
		public static string[] RegClassSuffix = new string[] {" (PC)", " (LT)", " (2B3)", ""};
		public static RegulatoryClass[] RegClasses = new RegulatoryClass[] {RegulatoryClass.AllPassengerCar, RegulatoryClass.LightTruck, RegulatoryClass.LightTruck2b3, RegulatoryClass.All, RegulatoryClass.None};

		/// <summary>
		/// Direction is added before checking, so the current class is never re-chosen unless a
		/// full lap returns to it; All is always valid, so a lap through all four positions ends
		/// the loop.
		/// </summary>
		public static void CycleRegClasses(ref int rcFilter, int direction, RCValue<bool> vehRC)
		{
			bool valid = false;
			while(!valid)
			{
				rcFilter += direction;
				// Index 4 or more wraps to 0 and below 0 wraps to 3; for example, 3 plus 1 gives
				// 0, and 0 minus 1 gives 3 (All).
				rcFilter = rcFilter + 1 > RegClassCount ? 0 : rcFilter < 0 ? RegClassCount - 1 : rcFilter;
				switch (RegClasses[rcFilter])
				{
					case RegulatoryClass.AllPassengerCar:
						// The passenger-car entry is offered if either car class is present.
						valid = (vehRC[RegulatoryClass.DomesticCar] || vehRC[RegulatoryClass.ImportedCar]);
						break;
					case RegulatoryClass.LightTruck:
					case RegulatoryClass.LightTruck2b3:
						valid = vehRC[RegClasses[rcFilter]];
						break;
					case RegulatoryClass.All:
						valid = true;
						break;
					default:
						continue;
				}
			}
		}
	}
}
