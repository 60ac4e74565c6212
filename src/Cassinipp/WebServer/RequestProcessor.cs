/*
 * Declares request processors with Pre, Intercept and Post steps, and a chain that is itself a
 * processor, grown with Add.
 */
namespace Cassinipp.WebServer
{
    public interface IRequestProcessor
    {
        void Pre(Request request);
        bool Intercept(Request request);
        void Post(Request request);
    }

    public interface IRequestProcessorChain : IRequestProcessor
    {
        IRequestProcessorChain Add(IRequestProcessor requestProcessor);
        void Clear();
    }
}
