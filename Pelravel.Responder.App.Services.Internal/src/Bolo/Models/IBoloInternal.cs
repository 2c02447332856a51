/*
 * Extends the public alert model with a way to refresh its state from an annotated alert record.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Internal.Bolo.Dtos;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public interface IBoloInternal : IBolo, IRootModel
{
    void UpdateFromDto(AnnotatedBolo dto);
}
