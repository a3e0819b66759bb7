/*
 * Computes, for one model year, the lifetime fuel use, emissions, safety effects and monetized
 * costs of each manufacturer's vehicles under the standard scenario, measured against the matching
 * base vehicle. Results are added into the EffectsData of the standard industry and of its
 * manufacturers. Begin builds a private instance and caches per-fuel parameter tables and fuel
 * price series, all indexed in FuelTypes order. It then walks every manufacturer and vehicle. For
 * each valid vehicle, CalculateVehicleEffects steps through 36 vehicle ages, using
 * ComputeVehicleCPM for rebound-adjusted mileage and CalculateEmissions for each pollutant.
 * Manufacturer totals are finally rolled into the industry and turned into average fuel economy
 * and curb weight.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Settings;
using static Garvirel.Cafe.Settings.Parameters;
using static Garvirel.Cafe.Settings.Parameters.SafetyDataValues;

#endregion

namespace Garvirel.Cafe.Model {
	/// <summary>
	/// One instance lives only for the duration of a single Begin call; its fields hold that call's
	/// inputs and the lookup tables built from them, so it carries no state between model years.
	/// </summary>
	[Serializable]
	public class Effects {
		/// <summary>
		/// Position in this array is the fuel index used by every per-fuel array field below, so
		/// FuelSavingsShares[j], EnergyDensity[j], UE_*[j], TE_*[j] and the price arrays all refer
		/// to FuelTypes[j].
		/// </summary>
		private static readonly FuelType[] FuelTypes = { FuelType.Gasoline, FuelType.Diesel, FuelType.Ethanol85, FuelType.Electricity, FuelType.Hydrogen };
		private static readonly int FuelTypeCount = FuelTypes.Length;
		/// <summary>
		/// Position here is the second index of the TE_* tables; CalculateVehicleEffects reaches it
		/// through the class enum value minus one, so this order and the enum values must stay
		/// aligned.
		/// </summary>
		private static readonly Mobile6Class[] Mobile6Classes = { Mobile6Class.LDV, Mobile6Class.LDT1, Mobile6Class.LDT2, Mobile6Class.HDV };
		private static readonly int Mobile6ClassCount = Mobile6Classes.Length;

		private Industry _bData;
		private Industry _sData;
		private ModelingSettings _settings;
		private Parameters _parameters;
		private Scenario _scen;
		private int _yrYear;
		private int _yrIndex;

		/// <summary>
		/// Per fuel index, four shares in the order filled by InitializeFuelPropertiesValues;
		/// entries 0, 1 and 3 feed the fuel security cost term.
		/// </summary>
		private double[][] FuelSavingsShares;
		private double[] EnergyDensity;
		private double[] MassDensity;
		private double[] CarbonContent;
		private double[] SOXRate;

		/// <summary>
		/// Upstream emission factors per fuel index, passed to CalculateEmissions as its ue
		/// argument.
		/// </summary>
		private double[] UE_CO;
		private double[] UE_VOC;
		private double[] UE_NOX;
		private double[] UE_SOX;
		private double[] UE_PM;
		private double[] UE_CO2;

		/// <summary>
		/// Indexed [fuel][vehicle class][age]; the inner array is null for electricity and
		/// hydrogen, which CalculateEmissions treats as no tailpipe emissions.
		/// </summary>
		private double[][][] TE_CO;
		private double[][][] TE_VOC;
		private double[][][] TE_NOX;
		private double[][][] TE_PM;

		/// <summary>
		/// Indexed [fuel][age 0..35], holding the price for calendar year model year plus age;
		/// electricity and hydrogen prices are already scaled to a gasoline-energy basis.
		/// </summary>
		private double[][] FuelTax;
		private double[][] PreTaxFP;
		private double[][] RetailFP;
		/// <summary>
		/// Retail price per fuel in the VMT base year, used as the price in the historical cost per
		/// mile.
		/// </summary>
		private double[] RetailFPBaseVMT;

		/// <summary>
		/// Private so that instances only come from Begin, which fills every field before any
		/// calculation runs.
		/// </summary>
		private Effects() { }

		/// <summary>
		/// Begins the effects calculation.
		/// </summary>
		/// <param name="scen">The current scenario.</param>
		/// <param name="year">The year.</param>
		/// <param name="bData">The base data.</param>
		/// <param name="sData">The standard data.</param>
		/// <param name="settings">The settings.</param>
		public static void Begin( Scenario scen, ModelYear year, Industry bData, Industry sData, ModelingSettings settings ) {

			// The four initializers must run before CalculateIndustryEffects, because the vehicle
			// and emission calculations read the arrays they build, and InitializeFuelPriceArrays
			// must also precede ComputeVehicleCPM, which reads RetailFP and RetailFPBaseVMT.
			Effects e = new Effects();

			e._bData = bData;
			e._sData = sData;
			e._settings = settings;
			e._parameters = settings.Parameters;
			e._scen = scen;
			e._yrYear = year.Year;
			e._yrIndex = year.Index;

			e.InitializeFuelPropertiesValues();
			e.InitializeUpstreamEmissionsArrays();
			e.InitializeTailpipeEmissionsArrays();
			e.InitializeFuelPriceArrays();

			e.CalculateIndustryEffects();
		}

		/// <summary>Calculates the effects for the whle industry.</summary>
		private void CalculateIndustryEffects() {

			// Results land in the standard industry's EffectsData; the base industry is only read
			// for its vehicles' fuel economy and fuel shares.
			EffectsData indED = _sData.EffectsData;

			// Reset once here and per manufacturer below, so a repeated run for the same data
			// replaces earlier totals rather than adding to them.
			indED.Reset();

			List<Manufacturer> mfrBaseList = _bData.Manufacturers;
			List<Manufacturer> mfrStandardList = _sData.Manufacturers;

			// Base and standard manufacturers, and their vehicles below, are paired by list
			// position, so both lists must hold the same items in the same order and the standard
			// list must be at least as long.
			for (int i = 0, n = mfrBaseList.Count; i < n; i++) {

				Manufacturer mfrBase = mfrBaseList[i];
				Manufacturer mfrStandard = mfrStandardList[i];
				EffectsData manED = mfrStandard.EffectsData;

				manED.Reset();

				List<Vehicle> bVehs = mfrBase.Vehicles;
				List<Vehicle> sVehs = mfrStandard.Vehicles;

				for (int j = 0, m = bVehs.Count; j < m; j++) {

					Vehicle bVeh = bVehs[j];
					Vehicle sVeh = sVehs[j];

					// Validity for the model year is checked on the base vehicle only; invalid
					// vehicles add nothing, not even sales.
					if (bVeh.IsValid(_yrIndex)) {
						CalculateVehicleEffects(bVeh, sVeh, manED);
					}

				} // vehicle for loop

				// Subtotals are computed before the manufacturer's cost objects are added to the
				// industry below.
				manED.UndiscountedOwnerAndSocietalCosts.CalcSubtotals();
				manED.DiscountedOwnerAndSocietalCosts.CalcSubtotals();

				indED.VMT += manED.VMT;
				indED.BTU += manED.BTU;
				indED.Gallons += manED.Gallons;
				indED.KWh += manED.KWh;
				indED.Scf += manED.Scf;

				// The fixed 36 matches the number of vehicle ages stepped through in
				// CalculateVehicleEffects.
				for (int j = 0; j < 36; j++) {
					indED.AnnualVMT[j] += manED.AnnualVMT[j];
					indED.AnnualBTU[j] += manED.AnnualBTU[j];
					indED.AnnualGallons[j] += manED.AnnualGallons[j];
					indED.AnnualKWh[j] += manED.AnnualKWh[j];
					indED.AnnualScf[j] += manED.AnnualScf[j];
				}

				indED.EmissionsCO2 += manED.EmissionsCO2;
				indED.EmissionsCO += manED.EmissionsCO;
				indED.EmissionsVOC += manED.EmissionsVOC;
				indED.EmissionsNOX += manED.EmissionsNOX;
				indED.EmissionsPM += manED.EmissionsPM;
				indED.EmissionsSOX += manED.EmissionsSOX;

				for (int j = 0; j < 36; j++) {
					indED.AnnualEmissionsCO2[j] += manED.AnnualEmissionsCO2[j];
					indED.AnnualEmissionsCO[j] += manED.AnnualEmissionsCO[j];
					indED.AnnualEmissionsVOC[j] += manED.AnnualEmissionsVOC[j];
					indED.AnnualEmissionsNOX[j] += manED.AnnualEmissionsNOX[j];
					indED.AnnualEmissionsPM[j] += manED.AnnualEmissionsPM[j];
					indED.AnnualEmissionsSOX[j] += manED.AnnualEmissionsSOX[j];
				}

				indED.SftSales += manED.SftSales;
				indED.SftVMT += manED.SftVMT;
				// At this point the manufacturer's curb weight still holds sales times weight; it
				// is averaged only further down, so the industry receives raw sums and can average
				// them itself at the end.
				indED.SftCurbWeight += manED.SftCurbWeight;
				indED.SftFatalities += manED.SftFatalities;

				for (int j = 0; j < 36; j++) {
					indED.AnnualSftFatalities[j] += manED.AnnualSftFatalities[j];
				}

				indED.UndiscountedOwnerAndSocietalCosts.Add(manED.UndiscountedOwnerAndSocietalCosts);
				indED.DiscountedOwnerAndSocietalCosts.Add(manED.DiscountedOwnerAndSocietalCosts);


				FuelValue mVMT = manED.VMT.TotalAll;
				FuelValue mGallons = manED.Gallons.TotalAll;

				for (int j = 0; j < FuelTypeCount; j++) {

					FuelType fuel = FuelTypes[j];

					// Fuels with no gallons are skipped, so their average fuel economy values keep
					// whatever Reset left there and no division by zero occurs.
					if (mGallons[fuel] != 0) {

						// Rated economy is on-road economy divided by one minus the
						// test-versus-on-road gap; with a gap of 0.2 and 24 miles per gallon on
						// the road, the rated value is 24 / 0.8 = 30.
						double testVsOnRoadAdj = 1 - _parameters.EconomicData.TestVsOnRoadGap[fuel];
						manED.AverageOnRoadFuelEconomy[fuel] = mVMT[fuel] / mGallons[fuel];
						manED.AverageRatedFuelEconomy[fuel] = manED.AverageOnRoadFuelEconomy[fuel] / testVsOnRoadAdj;

						// Regulatory classes are the enum values 0 to 3, cast from the loop
						// counter.
						for (int k = 0; k <= 3; k++) {

							RegulatoryClass rc = (RegulatoryClass)k;

							if (manED.Gallons[rc, fuel] != 0) {
								manED.OnRoadFuelEconomy[rc, fuel] = manED.VMT[rc, fuel] / manED.Gallons[rc, fuel];
								manED.RatedFuelEconomy[rc, fuel] = manED.OnRoadFuelEconomy[rc, fuel] / testVsOnRoadAdj;
							}

						} // RC for loop

					} // mGallons != 0

				} // fuel for loop

				// Converts the summed sales-weighted curb weight into a sales-weighted average per
				// safety class; for example 2 vehicles sold at 3,000 and 1 at 4,000 give 10,000 /
				// 3 ≈ 3,333, and a class with no sales gets 0.
				for (int j = 0; j <= 3; j++) {

					RegulatoryClass rc = (RegulatoryClass)j;

					SFTDouble mSales = manED.SftSales[rc];
					SFTDouble mWeight = manED.SftCurbWeight[rc];

					manED.SftCurbWeight[rc, SafetyClass.PC] = mSales.PC == 0 ? 0 : mWeight.PC / mSales.PC;
					manED.SftCurbWeight[rc, SafetyClass.LT] = mSales.LT == 0 ? 0 : mWeight.LT / mSales.LT;
					manED.SftCurbWeight[rc, SafetyClass.CM] = mSales.CM == 0 ? 0 : mWeight.CM / mSales.CM;
				}

			} // manufacturer for loop

			// Same fuel economy derivation as for each manufacturer, now from industry-wide VMT
			// and gallon totals.
			FuelValue iVMT = indED.VMT.TotalAll;
			FuelValue iGallons = indED.Gallons.TotalAll;

			for (int i = 0; i < FuelTypeCount; i++) {

				FuelType fuel = FuelTypes[i];

				if (iGallons[fuel] != 0) {

					double testVsOnRoadAdj = 1 - _parameters.EconomicData.TestVsOnRoadGap[fuel];
					indED.AverageOnRoadFuelEconomy[fuel] = iVMT[fuel] / iGallons[fuel];
					indED.AverageRatedFuelEconomy[fuel] = indED.AverageOnRoadFuelEconomy[fuel] / testVsOnRoadAdj;

					for (int j = 0; j <= 3; j++) {

						RegulatoryClass rc = (RegulatoryClass)j;

						if (indED.Gallons[rc, fuel] != 0) {
							indED.OnRoadFuelEconomy[rc, fuel] = indED.VMT[rc, fuel] / indED.Gallons[rc, fuel];
							indED.RatedFuelEconomy[rc, fuel] = indED.OnRoadFuelEconomy[rc, fuel] / testVsOnRoadAdj;
						}

					} // RC for loop

				} // iGallons != 0

			} // fuel for loop

			// Runs after all manufacturers are summed, turning the industry's summed
			// sales-times-weight into a sales-weighted average.
			for (int i = 0; i <= 3; i++) {

				RegulatoryClass rc = (RegulatoryClass)i;

				SFTDouble mSales = indED.SftSales[rc];
				SFTDouble mWeight = indED.SftCurbWeight[rc];

				indED.SftCurbWeight[rc, SafetyClass.PC] = mSales.PC == 0 ? 0 : mWeight.PC / mSales.PC;
				indED.SftCurbWeight[rc, SafetyClass.LT] = mSales.LT == 0 ? 0 : mWeight.LT / mSales.LT;
				indED.SftCurbWeight[rc, SafetyClass.CM] = mSales.CM == 0 ? 0 : mWeight.CM / mSales.CM;
			}

		} // CalculateIndustryEffects

		/// <summary>Calculates the effects for a given vehilce.</summary>
		/// <param name="bVeh">The base vehicle.</param>
		/// <param name="sVeh">The standard vehicle.</param>
		/// <param name="med">The effects data to accumulate into.</param>
		private void CalculateVehicleEffects( Vehicle bVeh, Vehicle sVeh, EffectsData med ) {

			EconomicDataValues eco = _parameters.EconomicData;
			SafetyDataValues safety = _parameters.SafetyData;
			Estimates es = _settings.OperatingModes.FuelPriceEstimates;
			double gasEnergyDensity = _parameters.FuelProperties.EnergyDensity[FuelType.Gasoline];
			// When the override is enabled, every consumer fuel cost below is scaled by this
			// factor; otherwise the factor is 1 and costs are unchanged.
			double icBenefitsFactor = _settings.ParametersOverrides.ScaleConsumerBenefits
				? _settings.ParametersOverrides.ConsumerBenefits
				: 1;

			// Both survival fractions and miles driven are per vehicle age and come from the
			// standard vehicle; they are read at indices 0 to 35.
			double[] lifetimes = _parameters.GetVehicleSurvivability( sVeh );
			double[] miles = _parameters.GetVehicleMilesDriven( sVeh, es );

			// These fuel economies are on-road values, already reduced by the test-versus-on-road
			// gap in GetVehcleFE.
			FuelValue bFE = GetVehicleFE(bVeh);
			FuelValue bFS = bVeh.Description.FuelShare;

			FuelValue sFE = GetVehicleFE(sVeh);
			FuelValue sFS = sVeh.Description.FuelShare;

			// Every fuel gets the same tank capacity; only the liquid fuels use it, in the refuel
			// surplus.
			FuelValue fuelCap = new FuelValue(); {
				for(int i = 0; i < FuelTypeCount; ++i)
					fuelCap[FuelTypes[i]] = sVeh.Description.FuelCapacity;
			}

			Mobile6Class m6Class = sVeh.Mobile6Class;
			RegulatoryClass regClass = sVeh.RegClass;
			SafetyClass safetyClass = sVeh.SafetyClass;

			bool isCar = m6Class == Mobile6Class.LDV;
			// Converts the class enum to a zero-based index into the TE_* tables, which follow the
			// Mobile6Classes order.
			int mblClassIndex = (int)m6Class - 1;

			double[] histTotalFuelCPM;
			double[] baseTotalFuelCPM;
			double[] stdTotalFuelCPM;
			double[] baseTotalFuelCPMRate;
			double[] stdTotalFuelCPMRate;
			ComputeVehicleCPM(isCar, bFE, bFS, sFE, sFS, out histTotalFuelCPM, out baseTotalFuelCPM, out stdTotalFuelCPM, out baseTotalFuelCPMRate, out stdTotalFuelCPMRate);

			CO2Estimates co2est = _settings.OperatingModes.CO2Estimates;
			double[] scc;
			double sccRate;
			// scc is indexed by model-year index plus age, so it must hold at least model-year
			// index plus 36 values; sccRate discounts the CO2 damages only.
			eco.GetCO2Estimates( co2est, out scc, out sccRate );

			double veh_sales = sVeh.Description.Sales[_yrIndex];
			double veh_bWt = sVeh.Description.BaseWeight;
			double veh_Wtg = sVeh.Description.CurbWeight;
			double veh_diffWt = veh_Wtg - veh_bWt;
			// Fatalities are only computed when the standard curb weight differs from the base
			// weight.
			bool curbWeightChanged = veh_diffWt != 0;

			// Each pass is one vehicle age, which is also the calendar year offset from the model
			// year used for fuel prices, growth factors and discounting.
			for( int i = 0;  i < 36;  i++ ) {

				// Present-value factor for age i; with a rate of 0.03 and i = 2 it is 1 / 1.0609 ≈
				// 0.943, and at age 0 every factor is 1.
				double discount = Math.Pow( 1 + eco.DiscountRate, -i );
				double privateDiscount = Math.Pow( 1 + eco.PrivateDiscountRate, -i );
				double sccDiscount = Math.Pow( 1 + sccRate, -i );
				double fateDiscount = Math.Pow( 1 + safety.FatalityDiscRate, -i );
				// VMT growth factor for calendar year model year plus age, taken from the car or
				// truck series.
				double gvmt = isCar ? eco.GetCarVMTGrowthFactor( _yrYear, i ) : eco.GetTrkVMTGrowthFactor( _yrYear, i );
				

				FuelValue aVMTBase = new FuelValue();
				FuelValue aGallDC = new FuelValue();

				for( int j = 0;  j < FuelTypeCount;  j++ ) {

					FuelType fuelBase = FuelTypes[j];

					if( bFS[fuelBase] != 0 ) {
						// Base VMT for this fuel is share × sales × survival × miles × growth /
						// 1000, raised by the rebound rate; with share 1, 1,000 sales, survival
						// 0.9, 12,000 miles, growth 1 and rate 0.02 it is 10,800 × 1.02 = 11,016.
						aVMTBase[fuelBase] = bFS[fuelBase] * veh_sales * lifetimes[i] * miles[i] * gvmt / 1000 * (1 + baseTotalFuelCPMRate[i]);
						// Gallon-equivalent use is VMT over on-road fuel economy; it is only
						// computed where the share is non-zero, so a fuel with zero share never
						// divides by its economy.
						aGallDC[fuelBase] = aVMTBase[fuelBase] / bFE[fuelBase];
					}
				} // fuel for loop

				FuelValue aVMT = new FuelValue();
				FuelValue aBtuStd = new FuelValue();
				FuelValue aGallStd = new FuelValue();
				FuelValue aGallDCStd = new FuelValue();
				FuelValue aKWhStd = new FuelValue();
				FuelValue aScfStd = new FuelValue();

				for( int j = 0;  j < FuelTypeCount;  j++ ) {

					FuelType fuelStd = FuelTypes[j];

					if( sFS[fuelStd] != 0 ) {

						// Same VMT formula as for the base vehicle, but with the standard
						// vehicle's share and rebound rate.
						aVMT[fuelStd] = sFS[fuelStd] * veh_sales * lifetimes[i] * miles[i] * gvmt / 1000 * (1 + stdTotalFuelCPMRate[i]);
						aGallDCStd[fuelStd] = aVMT[fuelStd] / sFE[fuelStd];

						// for hydrogen and electricity we need the gallon equivalent value
						if( fuelStd == FuelType.Hydrogen || fuelStd == FuelType.Electricity ) {
							// Electricity and hydrogen economies are per gasoline gallon
							// equivalent, so energy is gallons times gasoline energy density, and
							// dividing by the fuel's own density gives its native quantity.
							aBtuStd[fuelStd] = aGallDCStd[fuelStd] * gasEnergyDensity;

							aGallStd[fuelStd] = aBtuStd[fuelStd] / EnergyDensity[j];

							if( fuelStd == FuelType.Hydrogen ) {
								// That native quantity is reported as standard cubic feet for
								// hydrogen and kWh for electricity, and also stays in aGallStd for
								// the emission formulas.
								aScfStd[fuelStd] = aGallStd[fuelStd];
							} else {
								aKWhStd[fuelStd] = aGallStd[fuelStd];
							}

						} else {
							// Liquid fuels use their own energy density and report gallons
							// unchanged.
							aBtuStd[fuelStd] = aGallDCStd[fuelStd] * EnergyDensity[j];
							aGallStd[fuelStd] = aGallDCStd[fuelStd];
						}

					}
				} // fuel for loop

				FuelValue aGco2 = new FuelValue();
				FuelValue aGco = new FuelValue();
				FuelValue aGvoc = new FuelValue();
				FuelValue aGnox = new FuelValue();
				FuelValue aGpm = new FuelValue();
				FuelValue aGsox = new FuelValue();

				for( int j = 0;  j < FuelTypeCount;  j++ ) {
					FuelType f = FuelTypes[j];
					if( sFS[f] != 0 ) {

						// CO2 and SOX take no tailpipe table; their combustion part comes from
						// fuel quantity in CalculateEmissions instead of per-mile factors.
						aGco2[f] = CalculateEmissions( aGallStd[f], aBtuStd[f], UE_CO2[j], j, aVMT[f], null, i, false, true );
						// The tailpipe table row is picked by fuel index and vehicle class;
						// CalculateEmissions then picks the age entry.
						aGco[f] = CalculateEmissions( aGallStd[f], aBtuStd[f], UE_CO[j], j, aVMT[f], TE_CO[j][mblClassIndex], i, false, false );
						aGvoc[f] = CalculateEmissions( aGallStd[f], aBtuStd[f], UE_VOC[j], j, aVMT[f], TE_VOC[j][mblClassIndex], i, false, false );
						aGnox[f] = CalculateEmissions( aGallStd[f], aBtuStd[f], UE_NOX[j], j, aVMT[f], TE_NOX[j][mblClassIndex], i, false, false );
						aGpm[f] = CalculateEmissions( aGallStd[f], aBtuStd[f], UE_PM[j], j, aVMT[f], TE_PM[j][mblClassIndex], i, false, false );
						aGsox[f] = CalculateEmissions( aGallStd[f], aBtuStd[f], UE_SOX[j], j, aVMT[f], null, i, true, false );

					}
				} // fuel for loop

				double annualFatalities = 0;
				// VMT summed over all fuels is the exposure for the fatality estimate.
				double sftVMT = aVMT.Total;

				if( curbWeightChanged ) {

					SafetyParameters sval;

					if( safetyClass == SafetyClass.PC ) {
						sval = safety.PC;
					} else if( safetyClass == SafetyClass.LT ) {
						sval = safety.LT;
					} else if( safetyClass == SafetyClass.CM ) {
						sval = safety.CM;
					} else {
						sval = new SafetyParameters();
					}

					// Fatalities stay 0 for the enum's zero safety class, so the empty
					// SafetyParameters fallback only matters for other unlisted values.
					if( safetyClass != 0 ) {

						// Splits a weight reduction at the class threshold; with base 4,000,
						// standard 3,800 and threshold 3,900, 100 falls above the threshold and
						// 100 below, and a weight increase leaves both parts at 0.
						double diffWtUp = Math.Max( 0, veh_bWt - Math.Max( veh_Wtg, sval.Threshold ) );
						double diffWtDn = Math.Max( 0, Math.Min( veh_bWt, sval.Threshold ) - veh_Wtg );

						// Each part is multiplied by its own effect, base and FMVSS factors, and
						// the sum scales with VMT divided by 100 million.
						annualFatalities = sftVMT / 1000000.0 / 100.0 * (diffWtUp * sval.LargeEffect * sval.LargeBase * sval.LargeFMVSS + diffWtDn * sval.SmallEffect * sval.SmallBase * sval.SmallFMVSS);

					}

				} // curbWeightChanged

				double preTaxFuelCost = 0;
				double fuelTaxCost = 0;

				for( int j = 0;  j < FuelTypeCount;  j++ ) {
					FuelType fuel = FuelTypes[j];
					if( sFS[fuel] != 0 ) {
						// Costs use gallon-equivalent quantities times the per-age price, which
						// for electricity and hydrogen is already on that basis.
						preTaxFuelCost += aGallDCStd[fuel] * PreTaxFP[j][i] * icBenefitsFactor;
						fuelTaxCost += aGallDCStd[fuel] * FuelTax[j][i] * icBenefitsFactor;
					}
				} // fuel for loop

				// Social values use the general discount rate; the consumer values on the next
				// lines use the private rate.
				double socialPreTaxFuelCost = preTaxFuelCost * discount;
				double socialFuelTaxCost = fuelTaxCost * discount;
				double discountedPreTaxFuelCost = preTaxFuelCost * privateDiscount;
				double discountedFuelTaxCost = fuelTaxCost * privateDiscount;


				// Half of the VMT change times the change in fuel cost per mile; for example 100
				// fewer VMT with a cost drop of 0.02 gives 100 × 0.02 × 0.5 = 1.
				double driveSavingsSurplus = (aVMTBase.Total - aVMT.Total) * (baseTotalFuelCPM[i] - stdTotalFuelCPM[i]) * 0.5;
				double refuelSavingsSurplus = 0;

				for( int j = 0;  j < FuelTypeCount;  j++ ) {
					FuelType fuel = FuelTypes[j];
					// Electricity and hydrogen are left out of the refuel surplus.
					if( fuel == FuelType.Electricity || fuel == FuelType.Hydrogen ) {
						continue;
					}

					if( sFS[fuel] != 0 ) {
						// The change in gallons divided by tank capacity gives a change in number
						// of refuels, which is valued with the refuel time in minutes converted to
						// hours and the time value per tank volume.
						refuelSavingsSurplus += eco.VehicleTravelTimeValue / eco.RefuelTankVolume * eco.RefuelTime[fuel] / 60 * (aGallDCStd[fuel] - aGallDC[fuel]) / fuelCap[fuel];
					}
				}

				double socialDriveConsumerSavingsSurplus = driveSavingsSurplus * discount;
				double socialRefuelConsumerSavingsSurplus = refuelSavingsSurplus * discount;
				double discountedDriveConsumerSavingsSurplus = driveSavingsSurplus * privateDiscount;
				double discountedRefuelConsumerSavingsSurplus = refuelSavingsSurplus * privateDiscount;

				double econCosts = 0;
				for( int j = 0;  j < FuelTypeCount;  j++ ) { // Fuel Security Costs
					FuelType fuel = FuelTypes[j];
					if( sFS[fuel] != 0 ) {
						// The share of savings that cut imports, plus the share that cut refining
						// times the imported-crude share of that refining, is applied to the sum
						// of three per-gallon security cost rates.
						econCosts += aGallDCStd[fuel] * (FuelSavingsShares[j][0] + FuelSavingsShares[j][1] * FuelSavingsShares[j][3]) * (eco.MonopsonyCosts + eco.PriceShockCosts + eco.MilitarySecurityCosts);
					}
				}

				// Congestion, accident and noise costs are per VMT and use the car or truck rate,
				// depending on the vehicle class.
				double vmtCongestionCosts = aVMT.Total * (isCar ? eco.CarCongestionCosts : eco.TrkCongestionCosts);
				double vmtAccidentCosts = aVMT.Total * (isCar ? eco.CarAccidentCosts : eco.TrkAccidentCosts);
				double vmtNoiseCosts = aVMT.Total * (isCar ? eco.CarNoiseCosts : eco.TrkNoiseCosts);

				double fatalityCosts = annualFatalities * safety.FatalityCosts / 1000;
				double consumerEconCosts = econCosts * discount;
				double consumerCongestionCosts = vmtCongestionCosts * discount;
				double consumerAccidentCosts = vmtAccidentCosts * discount;
				double consumerNoiseCosts = vmtNoiseCosts * discount;
				// Fatality costs are discounted at their own rate.
				double consumerFatalityCosts = fatalityCosts * fateDiscount;

				// Needs scc to hold an entry at model-year index plus age, up to model-year index
				// plus 35.
				double annualCO2 = aGco2.Total * scc[_yrIndex + i] * 1000.0; // SCC in metric tons; these are in short tons => 1,000 kg per short ton; need thousands
				double annualCO = aGco.Total * eco.CODamageCosts / 1000.0; // CO damages
				double annualVOC = aGvoc.Total * eco.VOCDamageCosts / 1000.0; // VOC Damages
				double annualNOX = aGnox.Total * eco.NOXDamageCosts / 1000.0; // NOx Damages
				double annualPM = aGpm.Total * eco.PMDamageCosts / 1000.0; // PM Damages
				double annualSOX = aGsox.Total * eco.SOXDamageCosts / 1000.0; // SO2 Damages

				// Only CO2 damages use the SCC discount rate; the other pollutants use the general
				// rate.
				double consumerAnnualCO2 = annualCO2 * sccDiscount;
				double consumerAnnualCO = annualCO * discount;
				double consumerAnnualVOC = annualVOC * discount;
				double consumerAnnualNOX = annualNOX * discount;
				double consumerAnnualPM = annualPM * discount;
				double consumerAnnualSOX = annualSOX * discount;

				// Fuel quantities and emissions are filed under the standard vehicle's regulatory
				// class.
				med.VMT.Add( regClass, aVMT );
				med.BTU.Add( regClass, aBtuStd );
				// Gallons hold gallon-equivalent quantities for every fuel, while native kWh and
				// scf go to their own totals.
				med.Gallons.Add( regClass, aGallDCStd );
				med.KWh.Add( regClass, aKWhStd );
				med.Scf.Add( regClass, aScfStd );


				med.AnnualVMT[i][regClass] += aVMT.Total;
				med.AnnualBTU[i][regClass] += aBtuStd.Total;
				med.AnnualGallons[i][regClass] += aGallDCStd.Total;
				med.AnnualKWh[i][regClass] += aKWhStd.Total;
				med.AnnualScf[i][regClass] += aScfStd.Total;


				med.EmissionsCO2.Add( regClass, aGco2 );
				med.EmissionsCO.Add( regClass, aGco );
				med.EmissionsVOC.Add( regClass, aGvoc );
				med.EmissionsNOX.Add( regClass, aGnox );
				med.EmissionsPM.Add( regClass, aGpm );
				med.EmissionsSOX.Add( regClass, aGsox );

				med.AnnualEmissionsCO2[i] += aGco2.Total;
				med.AnnualEmissionsCO[i] += aGco.Total;
				med.AnnualEmissionsVOC[i] += aGvoc.Total;
				med.AnnualEmissionsNOX[i] += aGnox.Total;
				med.AnnualEmissionsPM[i] += aGpm.Total;
				med.AnnualEmissionsSOX[i] += aGsox.Total;


				// Safety totals are keyed by both regulatory class and safety class.
				med.SftVMT[regClass, safetyClass] += sftVMT;
				med.SftFatalities[regClass, safetyClass] += annualFatalities;

				med.AnnualSftFatalities[i] += annualFatalities;


				// Consumer and social cost lines get the same undiscounted values; they only
				// differ in the discounted set below.
				med.UndiscountedOwnerAndSocietalCosts.ConsumerPreTaxFuelCost[regClass] += preTaxFuelCost;
				med.UndiscountedOwnerAndSocietalCosts.ConsumerFuelTaxCost[regClass] += fuelTaxCost;
				med.UndiscountedOwnerAndSocietalCosts.ConsumerDriveSurplus[regClass] += driveSavingsSurplus;
				med.UndiscountedOwnerAndSocietalCosts.ConsumerRefuelSurplus[regClass] += refuelSavingsSurplus;

				med.UndiscountedOwnerAndSocietalCosts.PreTaxFuelCost[regClass] += preTaxFuelCost;
				med.UndiscountedOwnerAndSocietalCosts.FuelTaxCost[regClass] += fuelTaxCost;
				med.UndiscountedOwnerAndSocietalCosts.DriveSurplus[regClass] += driveSavingsSurplus;
				med.UndiscountedOwnerAndSocietalCosts.RefuelSurplus[regClass] += refuelSavingsSurplus;
				med.UndiscountedOwnerAndSocietalCosts.EconomicCosts[regClass] += econCosts;
				med.UndiscountedOwnerAndSocietalCosts.CongestionCosts[regClass] += vmtCongestionCosts;
				med.UndiscountedOwnerAndSocietalCosts.AccidentCosts[regClass] += vmtAccidentCosts;
				med.UndiscountedOwnerAndSocietalCosts.NoiseCosts[regClass] += vmtNoiseCosts;
				med.UndiscountedOwnerAndSocietalCosts.FatalityCosts[regClass] += fatalityCosts;
				med.UndiscountedOwnerAndSocietalCosts.EmissionsCostsCO2[regClass] += annualCO2;
				med.UndiscountedOwnerAndSocietalCosts.EmissionsCostsCO[regClass] += annualCO;
				med.UndiscountedOwnerAndSocietalCosts.EmissionsCostsVOC[regClass] += annualVOC;
				med.UndiscountedOwnerAndSocietalCosts.EmissionsCostsNOX[regClass] += annualNOX;
				med.UndiscountedOwnerAndSocietalCosts.EmissionsCostsPM[regClass] += annualPM;
				med.UndiscountedOwnerAndSocietalCosts.EmissionsCostsSOX[regClass] += annualSOX;

				med.UndiscountedOwnerAndSocietalCosts.AnnualPreTaxFuelCost[i][regClass] += preTaxFuelCost;
				med.UndiscountedOwnerAndSocietalCosts.AnnualFuelTaxCost[i][regClass] += fuelTaxCost;
				med.UndiscountedOwnerAndSocietalCosts.AnnualDriveSurplus[i][regClass] += driveSavingsSurplus;
				med.UndiscountedOwnerAndSocietalCosts.AnnualRefuelSurplus[i][regClass] += refuelSavingsSurplus;
				med.UndiscountedOwnerAndSocietalCosts.AnnualEconomicCosts[i][regClass] += econCosts;
				med.UndiscountedOwnerAndSocietalCosts.AnnualCongestionCosts[i][regClass] += vmtCongestionCosts;
				med.UndiscountedOwnerAndSocietalCosts.AnnualAccidentCosts[i][regClass] += vmtAccidentCosts;
				med.UndiscountedOwnerAndSocietalCosts.AnnualNoiseCosts[i][regClass] += vmtNoiseCosts;
				med.UndiscountedOwnerAndSocietalCosts.AnnualFatalityCosts[i][regClass] += fatalityCosts;
				med.UndiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsCO2[i][regClass] += annualCO2;
				med.UndiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsCO[i][regClass] += annualCO;
				med.UndiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsVOC[i][regClass] += annualVOC;
				med.UndiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsNOX[i][regClass] += annualNOX;
				med.UndiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsPM[i][regClass] += annualPM;
				med.UndiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsSOX[i][regClass] += annualSOX;

				// Consumer lines here use the private discount, while the social lines below use
				// the general rate, with CO2 at the SCC rate and fatalities at the fatality rate.
				med.DiscountedOwnerAndSocietalCosts.ConsumerPreTaxFuelCost[regClass] += discountedPreTaxFuelCost;
				med.DiscountedOwnerAndSocietalCosts.ConsumerFuelTaxCost[regClass] += discountedFuelTaxCost;
				med.DiscountedOwnerAndSocietalCosts.ConsumerDriveSurplus[regClass] += discountedDriveConsumerSavingsSurplus;
				med.DiscountedOwnerAndSocietalCosts.ConsumerRefuelSurplus[regClass] += discountedRefuelConsumerSavingsSurplus;

				med.DiscountedOwnerAndSocietalCosts.PreTaxFuelCost[regClass] += socialPreTaxFuelCost;
				med.DiscountedOwnerAndSocietalCosts.FuelTaxCost[regClass] += socialFuelTaxCost;
				med.DiscountedOwnerAndSocietalCosts.DriveSurplus[regClass] += socialDriveConsumerSavingsSurplus;
				med.DiscountedOwnerAndSocietalCosts.RefuelSurplus[regClass] += socialRefuelConsumerSavingsSurplus;
				med.DiscountedOwnerAndSocietalCosts.EconomicCosts[regClass] += consumerEconCosts;
				med.DiscountedOwnerAndSocietalCosts.CongestionCosts[regClass] += consumerCongestionCosts;
				med.DiscountedOwnerAndSocietalCosts.AccidentCosts[regClass] += consumerAccidentCosts;
				med.DiscountedOwnerAndSocietalCosts.NoiseCosts[regClass] += consumerNoiseCosts;
				med.DiscountedOwnerAndSocietalCosts.FatalityCosts[regClass] += consumerFatalityCosts;
				med.DiscountedOwnerAndSocietalCosts.EmissionsCostsCO2[regClass] += consumerAnnualCO2;
				med.DiscountedOwnerAndSocietalCosts.EmissionsCostsCO[regClass] += consumerAnnualCO;
				med.DiscountedOwnerAndSocietalCosts.EmissionsCostsVOC[regClass] += consumerAnnualVOC;
				med.DiscountedOwnerAndSocietalCosts.EmissionsCostsNOX[regClass] += consumerAnnualNOX;
				med.DiscountedOwnerAndSocietalCosts.EmissionsCostsPM[regClass] += consumerAnnualPM;
				med.DiscountedOwnerAndSocietalCosts.EmissionsCostsSOX[regClass] += consumerAnnualSOX;

				med.DiscountedOwnerAndSocietalCosts.AnnualPreTaxFuelCost[i][regClass] += socialPreTaxFuelCost;
				med.DiscountedOwnerAndSocietalCosts.AnnualFuelTaxCost[i][regClass] += socialFuelTaxCost;
				med.DiscountedOwnerAndSocietalCosts.AnnualDriveSurplus[i][regClass] += socialDriveConsumerSavingsSurplus;
				med.DiscountedOwnerAndSocietalCosts.AnnualRefuelSurplus[i][regClass] += socialRefuelConsumerSavingsSurplus;
				med.DiscountedOwnerAndSocietalCosts.AnnualEconomicCosts[i][regClass] += consumerEconCosts;
				med.DiscountedOwnerAndSocietalCosts.AnnualCongestionCosts[i][regClass] += consumerCongestionCosts;
				med.DiscountedOwnerAndSocietalCosts.AnnualAccidentCosts[i][regClass] += consumerAccidentCosts;
				med.DiscountedOwnerAndSocietalCosts.AnnualNoiseCosts[i][regClass] += consumerNoiseCosts;
				med.DiscountedOwnerAndSocietalCosts.AnnualFatalityCosts[i][regClass] += consumerFatalityCosts;
				med.DiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsCO2[i][regClass] += consumerAnnualCO2;
				med.DiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsCO[i][regClass] += consumerAnnualCO;
				med.DiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsVOC[i][regClass] += consumerAnnualVOC;
				med.DiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsNOX[i][regClass] += consumerAnnualNOX;
				med.DiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsPM[i][regClass] += consumerAnnualPM;
				med.DiscountedOwnerAndSocietalCosts.AnnualEmissionsCostsSOX[i][regClass] += consumerAnnualSOX;
			}

			// calc advanced technology (lost value) costs

			double crLoV = sVeh.ModelData.LossOfValue * veh_sales / 1000.0; // 1000s
			// Loss of value is counted once per vehicle, not per age, and its discounted forms
			// multiply by one minus each rate.
			double dCRLoV = crLoV * (1 - eco.DiscountRate);
			double cCRLoV = crLoV * (1 - eco.PrivateDiscountRate);

			med.UndiscountedOwnerAndSocietalCosts.LossOfValue[regClass] += crLoV;
			med.DiscountedOwnerAndSocietalCosts.LossOfValue[regClass] += dCRLoV;

			med.UndiscountedOwnerAndSocietalCosts.ConsumerLossOfValue[regClass] += crLoV;
			med.DiscountedOwnerAndSocietalCosts.ConsumerLossOfValue[regClass] += cCRLoV;

			// In the per-age series the loss is subtracted at age 0 only.
			med.UndiscountedOwnerAndSocietalCosts.AnnualLossOfValue[0][regClass] -= crLoV;
			med.DiscountedOwnerAndSocietalCosts.AnnualLossOfValue[0][regClass] -= dCRLoV;

			for( int i = 0;  i < FuelTypeCount;  i++ ) {
				FuelType fuel = FuelTypes[i];
				if( sFS[fuel] != 0 ) {
					// Sales are split across fuels by the standard fuel share; with 1,000 sales
					// and a 0.3 electricity share, 300 go to electricity.
					med.Sales[regClass, fuel] += veh_sales * sFS[fuel];
				}
			}

			med.SftSales[regClass, safetyClass] += veh_sales;
			// Stored as sales times weight so that CalculateIndustryEffects can later divide by
			// sales to get a sales-weighted average.
			med.SftCurbWeight[regClass, safetyClass] += veh_sales * veh_Wtg;

		}

		/// <summary>Initializes the FuelPropertyValue arrays.</summary>
		private void InitializeFuelPropertiesValues() {

			// Copies the per-fuel properties into arrays in FuelTypes order, so CalculateEmissions
			// and the cost loops can reach them by index.
			FuelPropertiesValues fpv = _parameters.FuelProperties;

			FuelSavingsShares = new double[FuelTypeCount][];
			EnergyDensity = new double[FuelTypeCount];
			MassDensity = new double[FuelTypeCount];
			CarbonContent = new double[FuelTypeCount];
			SOXRate = new double[FuelTypeCount];

			for(int i = 0; i < FuelTypeCount; ++i) {
				FuelType fuel = FuelTypes[i];
				// The order of these four shares fixes the indices read by the fuel security cost
				// term.
				FuelSavingsShares[i] = new double[]{
					fpv.ShareOfFuelSavingsLeadingToLowerImports[fuel],
					fpv.ShareOfFuelSavingsLeadingToReducedDomesticRefining[fuel],
					fpv.ShareOfReducedDomesticRefiningFromDomesticCrude[fuel],
					fpv.ShareOfReducedDomesticRefiningFromImportedCrude[fuel],
				};
				EnergyDensity[i] = fpv.EnergyDensity[fuel];
				MassDensity[i] = fpv.MassDensity[fuel];
				CarbonContent[i] = fpv.CarbonContent[fuel];
				SOXRate[i] = fpv.SOXRate[fuel];
			}
		}

		/// <summary>Initializes the upstream emissions arrays.</summary>
		private void InitializeUpstreamEmissionsArrays() {

			// Upstream factors per fuel index; any fuel with a zero factor adds no upstream
			// emissions.
			UpstreamEmissionsValues up = _parameters.UpstreamEmissions;

			UE_CO = new double[FuelTypeCount];
			UE_VOC = new double[FuelTypeCount];
			UE_NOX = new double[FuelTypeCount];
			UE_SOX = new double[FuelTypeCount];
			UE_PM = new double[FuelTypeCount];
			UE_CO2 = new double[FuelTypeCount];

			for(int i = 0; i < FuelTypeCount; ++i) {
				FuelType fuel = FuelTypes[i];
				UE_CO[i] = up.CO[fuel];
				UE_VOC[i] = up.VOC[fuel];
				UE_NOX[i] = up.NOX[fuel];
				UE_SOX[i] = up.SOX[fuel];
				UE_PM[i] = up.PM[fuel];
				UE_CO2[i] = up.CO2[fuel];
			}
		}

		/// <summary>Initializes the tailpipe emissions arrays.</summary>
		private void InitializeTailpipeEmissionsArrays() {

			// Builds one age series per fuel and vehicle class for each tailpipe pollutant.
			TailpipeEmissions te = _settings.TailpipeEmissions;

			TE_CO = new double[FuelTypeCount][][];
			TE_VOC = new double[FuelTypeCount][][];
			TE_NOX = new double[FuelTypeCount][][];
			TE_PM = new double[FuelTypeCount][][];

			for(int i = 0; i < FuelTypeCount; ++i) {
				TE_CO[i] = new double[Mobile6ClassCount][];
				TE_VOC[i] = new double[Mobile6ClassCount][];
				TE_NOX[i] = new double[Mobile6ClassCount][];
				TE_PM[i] = new double[Mobile6ClassCount][];

				for(int j = 0; j < Mobile6ClassCount; ++j) {
					TE_CO[i][j] = InitializeTailpipeEmissionsArrays_Helper(te.CO, FuelTypes[i], Mobile6Classes[j]);
					TE_VOC[i][j] = InitializeTailpipeEmissionsArrays_Helper(te.VOC, FuelTypes[i], Mobile6Classes[j]);
					TE_NOX[i][j] = InitializeTailpipeEmissionsArrays_Helper(te.NOX, FuelTypes[i], Mobile6Classes[j]);
					TE_PM[i][j] = InitializeTailpipeEmissionsArrays_Helper(te.PM, FuelTypes[i], Mobile6Classes[j]);
				}
			}
		}

		/// <summary>
		/// Initializes tailpipe emissions arrays.
		/// </summary>
		/// <param name="em">The tailpipe emissions object to retrieve emissions factors from.</param>
		/// <param name="fuel">The fuel type of interest.</param>
		/// <param name="mbl">The vehicle class of interest</param>
		/// <returns>A new double array containing the prepared emissions factors.</returns>
		private double[] InitializeTailpipeEmissionsArrays_Helper(TailpipeEmissions.Emissions em, FuelType fuel, Mobile6Class mbl) {

			// base_em is only left null for a fuel none of the branches below handle.
			double[] base_em = null;
			double[] rfg_em = null;

			if(fuel == FuelType.Gasoline) {
				base_em = em.Gasoline[mbl]; // base
				rfg_em = em.GasolineRfg[mbl]; // rfg
			} else if(fuel == FuelType.Diesel) {
				base_em = em.Diesel[mbl];
			} else if(fuel == FuelType.Ethanol85) {
				base_em = em.Ethanol85[mbl];
			} else if(fuel == FuelType.Electricity || fuel == FuelType.Hydrogen) {
				// Electricity and hydrogen get no tailpipe series; the null is read as no tailpipe
				// term.
				return null;
			}

			int ages = base_em.Length;
			double[] t = new double[ages];

			if( rfg_em == null ) {
				// Copies the table so the cached series is separate from the settings array.
				Array.Copy( base_em, t, ages );
			} else {
				double cgr = _parameters.FuelProperties.ConventionalGasolineShare;
				for( int i = 0;  i < ages;  i++ ) {
					// Gasoline blends conventional and reformulated factors by the conventional
					// share; with a share of 0.7 each age is 0.7 × base + 0.3 × rfg.
					t[i] = base_em[i] * cgr + rfg_em[i] * (1 - cgr);
				}
			}

			return t;
		}

		/// <summary>Initializes fuel price arrays.</summary>
		private void InitializeFuelPriceArrays() {

			Estimates es = _settings.OperatingModes.FuelPriceEstimates;
			ForecastDataValues forecast = _parameters.ForecastData;
			FuelValue ed = _parameters.FuelProperties.EnergyDensity;
			// Gasoline energy density over the fuel's own, used to put electricity and hydrogen
			// prices on the same basis as their gallon-equivalent quantities.
			double gal_kwh = ed.Gasoline / ed.Electricity;
			double gal_h2 = ed.Gasoline / ed.Hydrogen;

			FuelTax = new double[FuelTypeCount][];
			PreTaxFP = new double[FuelTypeCount][];
			RetailFP = new double[FuelTypeCount][];
			RetailFPBaseVMT = new double[FuelTypeCount];

			for(int i = 0; i < FuelTypeCount; ++i) {

				double[] fTax = forecast.GetFuelTax(FuelTypes[i]);
				double[] preTax = forecast.GetPreTaxFuelPrice(es, FuelTypes[i]);
				double[] retail = forecast.GetRetailFuelPrice(es, FuelTypes[i]);

				FuelTax[i] = new double[36];
				PreTaxFP[i] = new double[36];
				RetailFP[i] = new double[36];

				double energyFactor = FuelTypes[i] == FuelType.Hydrogen ? gal_h2 : FuelTypes[i] == FuelType.Electricity ? gal_kwh : 1.0;

				for(int j = 0; j < 36; ++j) {

					// Price series are indexed by calendar year minus 1975 and capped at 2100; for
					// model year 2080 and age 30, 2110 is capped to 2100, giving index 125.
					int year = Math.Min(_yrYear + j, 2100) - 1975;

					FuelTax[i][j] = fTax[year] * energyFactor;
					PreTaxFP[i][j] = preTax[year] * energyFactor;
					RetailFP[i][j] = retail[year] * energyFactor;
				}

				// The base-year retail price is read once per fuel and reused for every historical
				// year in ComputeVehicleCPM.
				RetailFPBaseVMT[i] = retail[_parameters.EconomicData.VMTBaseYear1 - 1975] * energyFactor;
			}
		}

		/// <summary>Copmutes the vehicle costs per mile.</summary>
		/// <param name="isCar">True if vehicle is a car; false if a truck.</param>
		/// <param name="bFE">The base fuel economy value.</param>
		/// <param name="bFS">The base fuel share value.</param>
		/// <param name="sFE">The standard fuel economy value.</param>
		/// <param name="sFS">The standard fuel share value.</param>
		/// <param name="hCPM">The historical fuel costs per mile.</param>
		/// <param name="bCPM">The vehicle costs per mile.</param>
		/// <param name="sCPM">The standard fuel costs per mile.</param>
		/// <param name="bCPMRate">The base CPM rates.</param>
		/// <param name="sCPMRate">The standard CPM rates.</param>
		private void ComputeVehicleCPM( bool isCar, FuelValue bFE, FuelValue bFS, FuelValue sFE, FuelValue sFS, out double[] hCPM, out double[] bCPM, out double[] sCPM, out double[] bCPMRate, out double[] sCPMRate ) {

			// All five arrays are per vehicle age 0 to 35 and start at zero, with each fuel adding
			// its share-weighted term.
			hCPM = new double[36];
			bCPM = new double[36];
			sCPM = new double[36];
			bCPMRate = new double[36];
			sCPMRate = new double[36];

			FuelValue[] histFE = isCar ? _parameters.FuelEconomyData.CarsFuelEconomy : _parameters.FuelEconomyData.TrksFuelEconomy;
			FuelValue[] histFS = isCar ? _parameters.FuelEconomyData.CarsFuelShare : _parameters.FuelEconomyData.TrksFuelShare;
			FuelValue testVsOnRoadGap = _parameters.EconomicData.TestVsOnRoadGap;

			for( int f = 0; f < FuelTypeCount; ++f ) {

				FuelType fuel = FuelTypes[f];

				// this acts like the average cost per mile over the lifetime of the vehicle (taken from the fuel economy/share file but starting 36 years ago)
				for( int i = 0;  i < 36;  i++ ) {
					// Historical year for age i counts back from the VMT base year and is clamped
					// to the first year, so base year 2000 with i = 30 uses index 0.
					int year = _parameters.EconomicData.VMTBaseYear1 - 1975 - i;
					if( year < 0 ) {
						year = 0;
					}

					if( histFS[year][fuel] > 0 ) {
						// Historical cost per mile uses the base-year retail price over the
						// historical rated economy reduced to on-road, weighted by that year's
						// fuel share.
						hCPM[i] += RetailFPBaseVMT[f] / (histFE[year][fuel] * (1 - testVsOnRoadGap[fuel])) * histFS[year][fuel];
					}
				}

				if( bFS[fuel] > 0 ) {

					// this calculates the vehicle cost per mile increase due to fuel costs
					for( int i = 0;  i < 36;  i++ ) {
						// Base and standard costs per mile use the price for that age over the
						// vehicle's on-road economy, weighted by the fuel share.
						bCPM[i] += RetailFP[f][i] / bFE[fuel] * bFS[fuel];
					}
				}

				if( sFS[fuel] > 0 ) {

					for( int i = 0;  i < 36;  i++ ) {
						sCPM[i] += RetailFP[f][i] / sFE[fuel] * sFS[fuel];
					}
				}
			}

			double reb = _settings.Parameters.EconomicData.ReboundEffect;

			for( int i = 0;  i < 36;  i++ ) {
				// The rebound rate is the relative change in cost per mile versus history times
				// the rebound effect; for a cost of 0.12 against 0.10 and an effect of 0.1, it is
				// (1.2 − 1) × 0.1 = 0.02, and a cost rise gives a positive rate.
				bCPMRate[i] = (bCPM[i] / hCPM[i] - 1) * reb;
				sCPMRate[i] = (sCPM[i] / hCPM[i] - 1) * reb;
			}

		}

		/// <summary>Calculates the emissions.</summary>
		/// <param name="energyUse">The energy use of the vehicle.</param>
		/// <param name="btu">The fuel consumption in BTUs.</param>
		/// <param name="ue">The upstream emissions factor.</param>
		/// <param name="fi">The fuel type index.</param>
		/// <param name="vmt">The number of vehicle miles traveled.</param>
		/// <param name="te">Tailpipe emissions.</param>
		/// <param name="age">The vehicle age.</param>
		/// <param name="isSOX">is SOX?</param>
		/// <param name="isCO2">is CO2?</param>
		/// <returns>The emissions.</returns>
		private double CalculateEmissions( double energyUse, double btu, double ue, int fi, double vmt, double[] te, int age, bool isSOX, bool isCO2 ) {
			// CO2 adds the upstream factor times btu per million to the fuel quantity times mass
			// density, carbon content and 44 / 12, then scales by 1E-9.
			if( isCO2 ) {
				return (ue * btu / 1e6 + MassDensity[fi] * CarbonContent[fi] * 44.0 / 12.0 * energyUse) * 1E-9;
			} else if( isSOX ) {
				// SOX replaces the per-mile tailpipe term with the fuel's SOX rate times fuel
				// quantity.
				return (ue * btu / 1e6 + SOXRate[fi] * energyUse) * 0.00110231131;
			} else {
				// Ages beyond the tailpipe table reuse its last entry; with 31 entries, age 35
				// reads index 30.
				return (ue * btu / 1e6 + (te == null ? 0 : te[Math.Min( age, te.Length - 1 )]) * vmt) * 0.00110231131;
			}
		}

		/// <summary>Gets the vehicle fuel economy values.</summary>
		/// <param name="veh">The vehicle.</param>
		/// <returns></returns>
		private FuelValue GetVehicleFE( Vehicle veh ) {
			// Applies this run's scenario, model-year index and parameters to the shared static
			// helper.
			return GetVehcleFE( veh, _scen, _yrIndex, _parameters );
		}

		/// <summary>Gets the vehcile FE.</summary>
		/// <param name="veh">The veh.</param>
		/// <param name="scen">The scen.</param>
		/// <param name="yrIndex">Index of the yr.</param>
		/// <param name="param">The param.</param>
		/// <returns></returns>
		public static FuelValue GetVehcleFE( Vehicle veh, Scenario scen, int yrIndex, Parameters param ) {

			// get fuel economy
			FuelValue fe = veh.Description.FuelEconomy;

			// When the scenario counts air-conditioning credits this year, each fuel used by the
			// vehicle gets its economy lowered by adding the passenger or light-truck adjustment
			// to its carbon per mile.
			if( scen.IncludeAC[yrIndex] ) {
				var carbon_content = Standards.GetFuelCarbonContentForACAdj( param, true );
				var fuelshare = veh.Description.FuelShare;
				double ACadj = veh.IsRCAuto ? scen.PCACAdj[yrIndex] : scen.LTACAdj[yrIndex];

				// adjust base fuel economy for CO2 credit scheme with ACs
				if(fuelshare.Gasoline > 0) fe[FuelType.Gasoline] = carbon_content.Gasoline / (carbon_content.Gasoline / fe.Gasoline + ACadj);
				if(fuelshare.Diesel > 0) fe[FuelType.Diesel] = carbon_content.Diesel / (carbon_content.Diesel / fe.Diesel + ACadj);
				if(fuelshare.Ethanol85 > 0) fe[FuelType.Ethanol85] = carbon_content.Ethanol85 / (carbon_content.Ethanol85 / fe.Ethanol85 + ACadj);
				if(fuelshare.Electricity > 0) fe[FuelType.Electricity] = carbon_content.Electricity / (carbon_content.Electricity / fe.Electricity + ACadj);
				if(fuelshare.Hydrogen > 0) fe[FuelType.Hydrogen] = carbon_content.Hydrogen / (carbon_content.Hydrogen / fe.Hydrogen + ACadj);
			}

			// The result is on-road fuel economy, the rated value times one minus the
			// test-versus-on-road gap for each fuel.
			return fe * (FuelValue.One - param.EconomicData.TestVsOnRoadGap);
		}
	}
}
