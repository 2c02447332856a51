/*
 * Pairs a unit status with its category and adds flags that qualify that choice.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.ViewModels;

namespace Pelravel.Responder.App.Services.Cad.Models.Statuses;

public interface ICategorizedUnitStatus
{
    // This is the new unit status, for example 'Dispatched'
    Code UnitStatus { get; }

    // This is the current status rule being used, for example 'On-Duty' or 'Off-Duty'
    Code UnitStatusCategory { get; }

    // Is true if this is an available unit status
    bool IsAvailable { get; }
    
    /// <summary>
    /// IsValid, IsClearCode and HasRequiredFields are separate checks alongside IsAvailable.
    /// </summary>
    bool IsValid { get; }
    bool IsClearCode { get; }
    bool HasRequiredFields { get; }
}
