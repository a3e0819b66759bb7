// The modeling settings dialog names these types only in type tests; no member of them is used and
// this version holds nothing of the optimization model, so they are declared with no members and
// are not offered as a compliance model.
using System;

namespace Garvirel.Cafe.Optimization.Settings
{
    [Serializable]
    public class OptimizationSettings { }
}

namespace Garvirel.Cafe.Optimization.Model
{
    public class OptimizationModel { }
}
