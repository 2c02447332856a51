/*
 * Enumerates the reasons a node activation can carry: Edit, View or Inspect.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Node;

public enum ActivationReason
{
    Edit,
    View,
    Inspect
}
