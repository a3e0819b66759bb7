namespace Garvirel.Cafe.Registry
{
    /// <summary>
    /// The pollutants of the EIS analysis, in the order of the EIS tailpipe emission rates input;
    /// the values run from 0 without gaps.
    /// </summary>
    public enum EmissionType
    {
        CO,
        VOC,
        NOX,
        PM,
        Acetaldehyde,
        Acrolein,
        Benzene,
        Butadiene,
        Formaldehyde,
        CH4,
        DPM,
        MTBE,
        N2O
    }
}
