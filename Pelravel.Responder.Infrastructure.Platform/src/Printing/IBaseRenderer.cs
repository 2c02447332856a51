/*
 * Disposable renderer contract that renders asynchronously against a loosely typed view object,
 * exposes an error flag, and accepts exceptions.
 */
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Printing;

public interface IBaseRenderer : IDisposable
{
    bool HasErrors
    { 
        get; 
    }

    Task RenderAsync(object coreWebView2);

    void TrySetException(Exception ex);
}
