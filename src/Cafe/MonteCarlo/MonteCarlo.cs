// The modeling settings dialog names these types only in type tests; no member of them is used and
// this version holds nothing of the Monte Carlo model, so they are declared with no members and
// are not offered as a compliance model.
using System;

namespace Garvirel.Cafe.MonteCarlo.Settings
{
    [Serializable]
    public class MonteCarloSettings { }
}

namespace Garvirel.Cafe.MonteCarlo.Model
{
    public class MonteCarloModel { }
}
