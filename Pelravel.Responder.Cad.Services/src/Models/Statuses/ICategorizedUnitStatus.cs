/*
 * A unit status code paired with its category code, plus flags for availability, validity, clear
 * code and required fields.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Cad.Services.Models.Statuses;

public interface ICategorizedUnitStatus
{
    Code UnitStatus { get; }
    Code UnitStatusCategory { get; }
    bool IsAvailable { get; }
    bool IsValid { get; }
    bool IsClearCode { get; }
    bool HasRequiredFields { get; }
}
