/*
 * Reports whether an object is sealed and raises IsSealedChanged when that changes.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form;

public interface IIsSealable
{
    event EventHandler? IsSealedChanged;
    bool IsSealed { get; }
}
