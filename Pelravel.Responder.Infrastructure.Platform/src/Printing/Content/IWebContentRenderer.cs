/*
 * Renders an IWebContent into a web view that is passed in as a plain object. Callers report
 * failures through TrySetException and read HasErrors; the renderer is disposable.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Infrastructure.Platform.Printing.Content;

public interface IWebContentRenderer : IDisposable, IParameterized<IWebContent>
{
    Task RenderAsync(object coreWebView2);
    void TrySetException(Exception ex);
    bool HasErrors { get; }
}
