using System.IO;
using System.Web;

namespace LANRENEX.Services
{
    /// <summary>
    /// Writes the analytics page-view tag for one page name.
    /// </summary>
    public class SiteCatalystRenderer
    {
        private readonly string _pageName;

        public SiteCatalystRenderer(string pageName)
        {
            _pageName = pageName;
        }

        /// <summary>
        /// Writes the tag when tracking is on, and nothing when it is off.
        /// </summary>
        public void Render(TextWriter writer, bool track)
        {
            if (track)
            {
                writer.Write("<script>var s = window.s || {}; s.pageName = \"{0}\"; if (s.t) {{ s.t(); }}</script>", HttpUtility.JavaScriptStringEncode(_pageName));
            }
        }
    }
}
