/*
 * Composes request processors into one, so a caller can treat the whole chain as a single
 * IRequestProcessor. Pre and Post run every registered processor in the order it was added.
 * Intercept stops at the first processor that claims the request. Add returns the chain, so
 * registrations can be chained fluently.
 */
using System;
using System.Collections.Generic;

namespace Cassinipp.WebServer
{
    public class RequestProcessorChain : IRequestProcessorChain, IRequestProcessor
    {
        private List<IRequestProcessor> RequestProcessors { get; set; }

        public RequestProcessorChain()
        {
            RequestProcessors = new List<IRequestProcessor>();
        }

        public IRequestProcessorChain Add(IRequestProcessor requestProcessor)
        {
            RequestProcessors.Add(requestProcessor);
            return this;
        }

        public void Clear()
        {
            RequestProcessors.Clear();         
        }
        
        public void Pre(Request request)
        {
            InvokeProcessors(processor => processor.Pre(request));
        }
        
        /// <summary>
        /// Returns true as soon as one processor intercepts, and later processors are not asked, so
        /// registration order decides precedence. An empty chain returns false.
        /// </summary>
        public bool Intercept(Request request)
        {
            foreach (var requestProcessor in RequestProcessors)
            {
                if (requestProcessor.Intercept(request))
                    return true;
            }
            return false;
        }

        public void Post(Request request)
        {
            InvokeProcessors(processor => processor.Post(request));
        }

        private void InvokeProcessors(Action<IRequestProcessor> function)
        {
            foreach (var requestProcessor in RequestProcessors)
            {
                function(requestProcessor);
            }
        }
    }
}
