/*
 * Report numbers keep their order as a list, while case numbers are a set without duplicates; the
 * other flags say what can be shown or generated.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentReportNumbers
{
    IReadOnlyList<string> ReportNumbers { get; }
    IReadOnlySet<string> CaseNumbers { get; }
    bool HasReportNumbers { get; }
    bool HasCaseNumbers { get; }
    bool ShowReportNumbers { get; }
    bool UsesIncidentNumberAsCaseNumber { get; }
    bool CanGenerateReportNumber { get; }
    bool CanGenerateCaseNumber { get; }
}
