/*
 * Dispatch service that also exposes the current session through its internal interface.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public interface ICadServiceInternal : ICadService
{
    ICadCurrentSessionInternal CurrentSessionInternal { get; }
}
