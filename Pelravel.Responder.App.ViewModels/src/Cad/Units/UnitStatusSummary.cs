/*
 * Immutable pairing of a status with its unit count, both required at creation.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Units;

public class UnitStatusSummary : BaseViewModel
{
    public required string? Status { get; init; }
    public required int Count { get; init; }
}
