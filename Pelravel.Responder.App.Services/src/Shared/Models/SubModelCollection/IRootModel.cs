/*
 * Gives a root model one Lock that its sub-model collections and their callers can share.
 */
namespace Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

public interface IRootModel
{
    Lock Lock { get; } 
}
