/*
 * Entity search alert levels, ordered Low to High; Low is the default.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;

public enum EntitySearchAlertLevel
{
    Low,
    Medium,
    High
}
