/*
 * Classifies integer attribute-function codes. It answers which codes are supported, which family
 * a code belongs to (flat, logistic, exponential or linear), whether it is area- or weight-based,
 * and how many coefficients it takes, named from "A". The supported codes are 1 to 9, 99, 206 and
 * 207. Each of these except 1 and 99 is either area-based or weight-based, never both.
 */
namespace Garvirel.Cafe.Model
{
    #region FunctionInformation
    /// <summary>
    /// Provides simple methods for determining information about a particular
    /// attribute function type.
    /// </summary>
    public sealed class FunctionInformation
    {

        #region FunctionInformation_Methods

        public static bool IsSupportedFunction(int fncType) {
        // Codes 1 to 9 pass directly; outside that range only 99, 206 and 207 pass, so 0 or 10
        // returns false.
        return (fncType < 1 || fncType > 9) ? (fncType == 99 || fncType == 206 || fncType == 207) : true;
      }
      public static bool IsFlatStandard(int fncType)
        {
            return fncType == 1 || fncType == 99;
        }
        public static bool IsLogisticFunction(int fncType)
        {
            return fncType == 2 || fncType == 4;
        }
        public static bool IsExponentialFunction(int fncType)
        {
            return fncType == 3 || fncType == 5;
        }
        public static bool IsLinearFunction(int fncType)
        {
            // && binds tighter than ||, so this reads as (6 to 9) or 206 or 207.
            return fncType >= 6 && fncType <= 9 || fncType == 206 || fncType == 207;
        }
        public static bool IsAreaBasedFunction(int fncType)
        {
            return fncType == 2 || fncType == 3 || fncType == 6 || fncType == 8 || fncType == 206;
        }
        public static bool IsWeightBasedFunction(int fncType)
        {
            return fncType == 4 || fncType == 5 || fncType == 7 || fncType == 9 || fncType == 207;
        }
        public static int GetCoefficientCount(int fncType)
        {
            // The linear codes differ here: 6 and 7 take four coefficients, 8 and 9 take three.
            // Unsupported codes fall through to -1.
            switch (fncType)
            {
                case 1:
                case 99:
                    return 1;
                case 2:
                case 4:
                case 6:
                case 7:
                    return 4;
                case 3:
                case 5:
                case 8:
                case 9:
                    return 3;
                case 206:
                case 207:
                    return 8;
            }
            return -1;
        }

        public static string[] GetCoefficientNames(int fncType)
        {
            if (fncType == 1 || fncType == 99)
            {
                return new string[] { "A" };
            }

            switch (fncType)
            {
                case 2:
                case 4:
                case 6:
                case 7:
                    return new string[] { "A", "B", "C", "D" };
                case 3:
                case 5:
                case 8:
                case 9:
                    return new string[] { "A", "B", "C" };
                case 206:
                case 207:
                    return new string[] { "A", "B", "C", "D", "E", "F", "G", "H" };
            }
            // For every supported code, the array length matches GetCoefficientCount. For an
            // unsupported code this returns null where the count gives -1.
            return null;
        }
        #endregion
    }

    #endregion
}
