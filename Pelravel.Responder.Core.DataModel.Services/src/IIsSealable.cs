/*
 * Lets a node report whether it is sealed and raise an event whenever that state changes.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form;

/// <summary>
/// Represents an entity that can be "sealed" (i.e. made read-only) in a rule's AddOn
/// </summary>
public interface IIsSealable
{
    event EventHandler IsSealedChanged;
    bool IsSealed { get; }
}
