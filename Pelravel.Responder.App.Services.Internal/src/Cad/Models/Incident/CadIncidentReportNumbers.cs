/*
 * Tracks an incident's report numbers and derives from them the case numbers and whether report or
 * case numbers may be generated, all driven by the trusted agency configuration of the incident's
 * agency. UpdateReportNumbers stores the report aliases and the incident number, builds the set of
 * possible case numbers, and discards the cached case numbers so that CaseNumbers recomputes them
 * on its next read. The configuration is looked up again on every read. When the incident has no
 * agency, or its agency has no configuration, a default with no report or case numbers is used.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.App.Services.Internal.Cad.Services;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentReportNumbers : BaseIncidentSubModel, ICadIncidentReportNumbers
{
    private readonly ICadProvisioningService _provisioningService;
    private string? _incidentNumber;
    private IReadOnlyList<string>? _reportNumbers;
    private IReadOnlySet<string>? _possibleCaseNumbers;
    private IReadOnlySet<string>? _caseNumbers;
    /// <summary>
    /// Fallback configuration: no case numbers, report numbers hidden, and no report numbers.
    /// </summary>
    private static readonly TrustedAgencyConfiguration s_defaultTrustedAgencyConfig = new()
    {
        CaseNumber = TrustedAgencyConfigurationCaseNumber.None,
        DisplayReportNumbers = false,
        ReportNumbers = TrustedAgencyConfigurationReportNumbers.NoReportNumbers
    };
    
    public CadIncidentReportNumbers(ICadIncidentInternal parent, ICadContextInternal context)
        : base(parent)
    {
        _provisioningService = context.ProvisioningService;
    }

    public IReadOnlyList<string>? ReportNumbers
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _reportNumbers;
            }
        }
    }
    
    public IReadOnlySet<string>? CaseNumbers
    {
        get
        {
            using (Lock.EnterScope())
            {
                // Computed on the first read after an update and then cached until the next
                // UpdateReportNumbers, so configuration changes in between are not reflected.
                return _caseNumbers ??= CalculateCaseNumbers();
            }
        }
    }
    
    /// <summary>
    /// Possible case numbers include report numbers and the incident number.
    /// </summary>
    public IReadOnlySet<string>? PossibleCaseNumbers
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _possibleCaseNumbers;
            }
        }
    }

    [MemberNotNullWhen(true, nameof(ReportNumbers))]
    public bool HasReportNumbers
    {
        get
        {
            // Reads through the locked getter; a null or empty list gives false.
            return ReportNumbers is { Count: > 0 };
        }
    }
    [MemberNotNullWhen(true, nameof(CaseNumbers))]
    public bool HasCaseNumbers
    {
        get
        {
            return CaseNumbers is { Count: > 0 };
        }
    }

    /// <summary>
    /// Retrieves the report number configuration from the trusted agency configuration.
    /// </summary>
    /// <returns>The report number configuration, defaulting to no report numbers
    /// if unavailable.</returns>
    private TrustedAgencyConfigurationReportNumbers ReportNumberConfig =>
        GetTrustedAgencyConfiguration().ReportNumbers ?? TrustedAgencyConfigurationReportNumbers.NoReportNumbers;
    /// <summary>
    /// Retrieves the case number configuration from the trusted agency configuration,
    /// defaulting based on report number settings when not directly specified.
    /// </summary>
    /// <remarks>
    /// If no case number is specified but report numbers are enforced as cases,
    /// returns ReportNumbers. Otherwise returns None.
    /// </remarks>
    private TrustedAgencyConfigurationCaseNumber CaseNumberConfig
    {
        get
        {
            var config = GetTrustedAgencyConfiguration();
            // An explicit CaseNumber setting wins. For example, with CaseNumber null and
            // ReportNumbers set to ReportNumbersAreCaseNumbers, the result is ReportNumbers.
            if (config.CaseNumber is {} caseNumber)
            {
                return caseNumber;
            }
            if (config.ReportNumbers is
                TrustedAgencyConfigurationReportNumbers.ReportNumbersAreCaseNumbers)
            {
                return TrustedAgencyConfigurationCaseNumber.ReportNumbers;
            }
            return TrustedAgencyConfigurationCaseNumber.None;
        }
    }

    /// <summary>
    /// Determines if the operation is configured to use the underlying incident number as the case number.
    /// </summary>
    public bool UsesIncidentNumberAsCaseNumber => CaseNumberConfig == TrustedAgencyConfigurationCaseNumber.IncidentNumber;

    /// <summary>
    /// Determines if the incident's report numbers should be displayed.
    /// </summary>
    public bool ShowReportNumbers
    {
        get
        {
            var config = GetTrustedAgencyConfiguration();
            // DisplayReportNumbers decides when it is set. Otherwise report numbers are shown
            // unless ReportNumbers is NoReportNumbers, and null counts as NoReportNumbers; for
            // example, IncidentNumberIsReportNumber with no display flag gives true.
            return config.DisplayReportNumbers
                ?? ((config.ReportNumbers
                    ??TrustedAgencyConfigurationReportNumbers.NoReportNumbers)
                    != TrustedAgencyConfigurationReportNumbers.NoReportNumbers);
        }
    }

    /// <summary>
    /// Determines if a report number can be generated for the incident.
    /// </summary>
    public bool CanGenerateReportNumber
    {
        get
        {
            // No generate if closed, nor for not current units.
            if (Incident.IsClosed || !Incident.IsMyRecentOrCurrent)
            {
                return false;
            }
            // Example: with ReportNumbers configured, no report number yet and no disposition in
            // the configured list, this gives true; it gives false once a report number arrives.
            return ReportNumberConfig switch
            {
                // Only if no report number exists yet and no disposition creates one
                TrustedAgencyConfigurationReportNumbers.ReportNumbers
                when !HasReportNumbers && !HasDispositionCreatingReport() => true,
                // A report number can be created at any time
                TrustedAgencyConfigurationReportNumbers.ReportNumbersAreCaseNumbers => true,
                // If the incident number is the same as the report number, none can be generated.
                TrustedAgencyConfigurationReportNumbers.IncidentNumberIsReportNumber => false,
                _ => false
            };
        }
    }

    public bool CanGenerateCaseNumber
    {
        get
        {
            // With ReportNumbersAreCaseNumbers and no explicit CaseNumber, the case config
            // resolves to ReportNumbers; this is then true only while no case number exists.
            return CaseNumberConfig == TrustedAgencyConfigurationCaseNumber.ReportNumbers
                && CanGenerateReportNumber
                && !HasCaseNumbers;
        }
    }

    /// <summary>
    /// Determines if any of the incident's dispositions
    /// create a report number, and thus we can use that to disable the
    /// "create report number" from the incident record itself.
    /// </summary>
    private bool HasDispositionCreatingReport()
    {
        var config = GetTrustedAgencyConfiguration();
        // If none configured to generate a report, then don't even loop over dispositions.
        if (config.DispositionsCreatingReport is not { Count: > 0 })
        {
            return false;
        }
        
        // Null ids are dropped, so only real keys can match a disposition.
        var dispositionKeys = config.DispositionsCreatingReport
            .Select(x => x.Id)
            .Where(id => id != null)
            .ToHashSet();
        
        // Compares the configured keys against the DispositionKey of each disposition on the
        // owning incident.
        return Incident.Dispositions!.Values.Any(d => dispositionKeys.Contains(d.DispositionKey));
    }
        
    private TrustedAgencyConfiguration GetTrustedAgencyConfiguration()
    {
        var agencyId = Incident.Agency?.Id;
        // The != true test covers both missing provisioning data (a null result) and an agency
        // without configuration (false).
        if (agencyId is null
            || _provisioningService.Provisioning?.TryGetAgencyConfiguration(
                agencyId, out var config) != true)
        {
            return s_defaultTrustedAgencyConfig;
        }
        return config;
    }

    internal void UpdateReportNumbers(string incidentNumber, ICollection<ReportNumber> reportNumbers, ICadUpdateContext updateContext)
    {
        _incidentNumber = incidentNumber;
        _reportNumbers = reportNumbers
            .ToNonNull()
            .Select(x => x.Alias)
            .ToList();
        // The incident number is appended after the report numbers, then nulls are dropped and
        // duplicates merged; for example, reports R1 and R2 with incident I1 give {R1, R2, I1},
        // and an incident number equal to a report number adds no entry.
        _possibleCaseNumbers = _reportNumbers.Append(_incidentNumber).SelectNonNull().ToHashSet();
        // Invalidates the cache so that CaseNumbers recomputes it under the current configuration.
        _caseNumbers = null;
    }

    private IReadOnlySet<string> CalculateCaseNumbers()
    {
        // The configuration in effect at calculation time decides the result; None or any other
        // value gives an empty immutable set.
        return CaseNumberConfig switch
        {
            TrustedAgencyConfigurationCaseNumber.ReportNumbers => _reportNumbers.ToNonNullSet(),
            TrustedAgencyConfigurationCaseNumber.IncidentNumber => new HashSet<string> { _incidentNumber },
            _ => ImmutableHashSet<string>.Empty,
        };
    }

    public bool ContainsText(string textFilter)
    {
        // Only report numbers are searched, not case numbers or the incident number.
        return HasReportNumbers && ReportNumbers.Any(x => FilterUtil.ContainsFilterText(x, textFilter));
    }
}
