/*
 * Applies the CAD changes that the streaming connection pushes to the CAD repository.
 */
namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public interface ICadStreamingService
{
}
