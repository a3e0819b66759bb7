using System.IO;

namespace Garvirel.Cafe.Properties
{
    /// <summary>
    /// The program's embedded resources.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Gets the report template, Template.xls, whose worksheets the report writers copy.
        /// </summary>
        internal static byte[] Template_xls
        {
            get
            {
                using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("Garvirel.Cafe.Properties.Template.xls"))
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }
    }
}
