/*
 * Serves client-script requests from disk by swapping the request path's normalized prefix for the
 * host's physical folder, then reports the request handled.
 */
using Cassinipp.WebServer;

namespace Cassinipp.WebServer.Processors
{
    public class ClientScriptProcessor : AbstractProcessor
    {
        public override bool Intercept(Request request)
        {
            if (request.IsClientScriptPath)
            {
                request.Connection.WriteEntireResponseFromFile(request.Host.PhysicalClientScriptPath + request.Path.Substring(request.Host.NormalizedClientScriptPath.Length), false);
                return true;
            }
            return false;
        }
    }
}
