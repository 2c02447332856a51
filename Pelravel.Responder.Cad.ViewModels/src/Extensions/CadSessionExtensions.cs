/*
 * Builds area lists from the session's coverage and monitor area ids, resolved against the
 * jurisdiction and trusted-agency area code table. GetMonitorAreas returns one comma-separated
 * display string. GetCombinedMonitorAreaIds returns the ids of the valid codes found in either
 * set. A null session gives an empty result in both cases.
 */
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Text;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.ViewModels.Extensions
{
    public static class CadSessionExtensions
    {
        /// <summary>
        /// Get monitor area names.
        /// </summary>
        public static string GetMonitorAreas(this ICadSession session,
                                             ICadCodedValueSource codedValueSource,
                                             bool includeCoverageAreaFlag = true)
        {
            if (session == null)
            {
                return string.Empty;
            }

            // When includeCoverageAreaFlag is false, coverage areas are treated as empty, so every
            // monitor area is listed without the coverage suffix.
            var areasInCoverage = includeCoverageAreaFlag && session.CoverageAreas != null
                                      ? session.CoverageAreas
                                      : new HashSet<string>();

            // Removes coverage ids from the monitor set. For example, coverage {A} and monitor {A,
            // B} give monitor-only {B}, so A appears once.
            var monitorOnlyAreas = new HashSet<string>((session.MonitorAreas ?? new HashSet<string>())
               .Except(areasInCoverage));

            var jurisdictionAreaCodes = codedValueSource.GetJurisdictionTrustedAgenciesAreasCodeTable();

            // Coverage areas come first and carry the coverage suffix. An id missing from the
            // table yields null in either part of the list.
            var areaNames = areasInCoverage
                .Select(x => jurisdictionAreaCodes.GetCodeById(x)?.GetAreaDisplayString(true))
                .ToList()
                .Concat(monitorOnlyAreas.Select(x =>
                {
                    var code = jurisdictionAreaCodes.GetCodeById(x);

                    if (code == null)
                    {
                        return null;
                    }

                    // A monitor-only area from another agency is shown with that agency's alias.
                    // Areas of the current unit's agency show only their display string.
                    return session.CurrentUnit?.Unit?.Agency?.Id != code.GetAgencyKey()
                               ? string.Format(Resources.Cad_AreaWithAgency, code.DisplayString(), code.GetAgencyAlias())
                               : code.DisplayString();
                }))
                .ToList();

            return areaNames.ConcatenateWithSeparator(", ");
        }

        public static List<string> GetCombinedMonitorAreaIds(this ICadSession session,
                                                             ICadCodedValueSource codedValueSource)
        {
            if (session == null)
            {
                return new List<string>();
            }

            // Coverage and monitor sets that share ids still give each id once, because the code
            // table is filtered rather than the ids copied.
            return session.GetCoverageAndMonitorAreas(codedValueSource).Select(x => x.Id).ToList();
        }

        private static IEnumerable<Code> GetCoverageAndMonitorAreas(this ICadSession session,
                                                                    ICadCodedValueSource codedValueSource)
        {
            if (session == null)
            {
                return new List<Code>();
            }

            var areasInCoverage = session.CoverageAreas ?? new HashSet<string>();
            var monitorOnlyAreas = session.MonitorAreas ?? new HashSet<string>();
            // The union is lazy and is enumerated again for each Contains check in the filter
            // below.
            var combinedAreas = areasInCoverage.Union(monitorOnlyAreas);

            // Ids with no code in the table, or with an invalid code, are dropped.
            return codedValueSource.GetJurisdictionTrustedAgenciesAreasCodeTable()
                                   .Codes.Where(x => x.IsValid() && combinedAreas.Contains(x.Id));
        }
    }
}
