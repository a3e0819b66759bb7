using System;
using Garvirel.Cafe.Data;

namespace Garvirel.Cafe.Settings
{
    /// <summary>
    /// Tailpipe emission rates, in grams per mile, of each pollutant by fuel, emissions class and
    /// vehicle age.
    /// </summary>
    [Serializable]
    public sealed class TailpipeEmissions
    {
        /// <summary>
        /// The rates of one fuel, by emissions class.
        /// </summary>
        [Serializable]
        public sealed class ByMobile6Class
        {
            internal double[][] _rates = new double[4][];

            /// <summary>Gets the rates by vehicle age for an emissions class.</summary>
            public double[] this[Mobile6Class mobile6Class] { get { return _rates[(int)mobile6Class - 1]; } }
        }

        /// <summary>
        /// The rates of one pollutant, by fuel.
        /// </summary>
        [Serializable]
        public sealed class Emissions
        {
            public ByMobile6Class Gasoline = new ByMobile6Class(), GasolineRfg = new ByMobile6Class(), Diesel = new ByMobile6Class(),
                Ethanol85 = new ByMobile6Class();
        }

        public Emissions CO = new Emissions(), VOC = new Emissions(), NOX = new Emissions(), PM = new Emissions();
    }
}
