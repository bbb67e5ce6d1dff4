/*
 * A fake HTTP handler for tests: each request sent through it is appended to Requests and then
 * answered by the supplied function. A test can script the responses and afterwards inspect what
 * was sent.
 */
using System.Net;

namespace Privifen.Tests;

/// <summary>An HttpMessageHandler that answers each request with the given function and records what it was sent.</summary>
public sealed class TestHandler(Func<HttpRequestMessage, Task<HttpResponseMessage>> answer) : HttpMessageHandler
{
    public List<HttpRequestMessage> Requests { get; } = new();

    /// <summary>
    /// Wraps a synchronous answer in a completed task, so both constructors share one SendAsync
    /// path.
    /// </summary>
    public TestHandler(Func<HttpRequestMessage, HttpResponseMessage> answer) : this(r => Task.FromResult(answer(r))) { }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Requests.Add(request);
        return await answer(request);
    }

    public static HttpResponseMessage Text(string body, string mediaType, HttpStatusCode status = HttpStatusCode.OK)
        => new(status) { Content = new StringContent(body, System.Text.Encoding.UTF8, mediaType) };
}
