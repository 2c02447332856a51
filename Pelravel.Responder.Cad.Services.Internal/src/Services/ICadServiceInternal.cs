/*
 * Extends the public CAD service with the internal current session, which adds booking off and the
 * root lock.
 */
using Pelravel.Responder.Cad.Services.Internal.Models;
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Models.Responses;
using Pelravel.Responder.Cad.Services.Services;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public interface ICadServiceInternal : ICadService
{
    ICadCurrentSessionInternal CurrentSessionInternal { get; }
}
