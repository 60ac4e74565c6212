// Part of a small working replacement for the missing classes of the Cassini++ web server
// library, which no package registry serves: only what src/Cassinipp and its example use.
using System.IO;

namespace Cassinipp.WebServer
{
    /// <summary>
    /// Maps the client-script virtual path to the folder that holds those files.
    /// </summary>
    public class Host
    {
        public string NormalizedClientScriptPath { get; private set; }
        public string PhysicalClientScriptPath { get; private set; }

        public Host(string clientScriptVirtualPath, string physicalClientScriptPath)
        {
            NormalizedClientScriptPath = clientScriptVirtualPath.TrimEnd('/') + "/";
            PhysicalClientScriptPath = physicalClientScriptPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }
    }
}
