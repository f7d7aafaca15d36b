// Stand-in for the ModernHttpClient package (not served): NativeMessageHandler, the members the
// API client calls, on the framework's HttpClientHandler.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        public TimeSpan? Timeout { get; set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (Timeout == null)
                return await base.SendAsync(request, cancellationToken);

            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                timeout.CancelAfter(Timeout.Value);
                return await base.SendAsync(request, timeout.Token);
            }
        }
    }
}
