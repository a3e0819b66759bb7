using System;
using Garvirel.Cafe.Model;

namespace Garvirel.Cafe.EIS.Model
{
    /// <summary>
    /// The EIS model: the standard compliance model, whose results it carries forward with the two
    /// EIS inputs.
    /// </summary>
    [Serializable]
    public class EISModel : ComplianceModel
    {
        public override string ToString()
        {
            return "EIS Model";
        }
    }
}
