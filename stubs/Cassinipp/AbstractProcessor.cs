// Part of a small working replacement for the missing classes of the Cassini++ web server
// library, which no package registry serves: only what src/Cassinipp and its example use.
namespace Cassinipp.WebServer
{
    /// <summary>
    /// Base of the request processors: Pre and Post do nothing and Intercept lets the request
    /// pass.
    /// </summary>
    public abstract class AbstractProcessor : IRequestProcessor
    {
        public virtual void Pre(Request request)
        {
        }

        public virtual bool Intercept(Request request)
        {
            return false;
        }

        public virtual void Post(Request request)
        {
        }
    }
}
