/*
 * Works out which areas a session watches from its coverage and monitor area ids, looking them up
 * in the jurisdiction area code table. GetMonitorAreas builds a comma-separated display string,
 * and GetCombinedMonitorAreaIds returns the ids of valid codes found in either set.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class CadSessionExtensions
{
	public static string GetMonitorAreas(this ICadSession session, ICadCodedValueSource codedValueSource, bool includeCoverageAreaFlag = true)
	{
		if (session == null)
		{
			return string.Empty;
		}
		IReadOnlySet<string> coverageAreaSet = ((includeCoverageAreaFlag && session.CoverageAreas != null) ? session.CoverageAreas : new HashSet<string>());
		// Monitor areas already listed as coverage are removed so each id appears once. For
		// example, coverage {A} and monitor {A, B} leave only B here.
		var monitorAreasSet = new HashSet<string>((session.MonitorAreas ?? new HashSet<string>()).Except(coverageAreaSet));
		var jurisdictionAreaCodes = codedValueSource.GetJurisdictionTrustedAgenciesAreasCodeTable();
		// Coverage entries come first and carry the coverage suffix. Ids not found in the table
		// become null entries.
		var formattedCoverageAreaCodes = coverageAreaSet.Select((string x) => jurisdictionAreaCodes?.GetCodeById(x)?.GetAreaDisplayString(inCoverage: true)).ToList();
		var formattedMonitorAreaCodes = monitorAreasSet.Select(delegate(string x)
		{
			Code code = jurisdictionAreaCodes?.GetCodeById(x);
			return (code == null) ? null : FormatAreaDisplayText(code);
		}).ToList();
		string FormatAreaDisplayText(Code code)
		{
			// Areas belonging to the current unit's agency show only the code. Other areas also
			// show the agency alias through Cad_AreaWithAgency.
			return (session.CurrentUnit?.Unit?.Agency?.Id == code.GetAgencyKey()) ? code.DisplayString() : string.Format(Resources.Cad_AreaWithAgency, code.DisplayString(), code.GetAgencyAlias());
		}
		return TextUtil.ConcatenateWithSeparator(formattedCoverageAreaCodes.Concat(formattedMonitorAreaCodes), ", ");
	}

	private static IEnumerable<Code> GetCoverageAndMonitorAreas(this ICadSession session, ICadCodedValueSource codedValueSource)
	{
		if (session == null)
		{
			return new List<Code>();
		}
		IEnumerable<string> combinedAreas = (session.CoverageAreas ?? new HashSet<string>()).Union(session.MonitorAreas ?? new HashSet<string>());
		// Keeps only valid table codes whose id is in either set, so unknown ids are dropped and
		// the result follows table order. A missing table or code list gives an empty list.
		return codedValueSource.GetJurisdictionTrustedAgenciesAreasCodeTable()?.Codes?.Where((Code x) => x.IsValid() && combinedAreas.Contains(x.Id)) ?? new List<Code>();
	}

	public static List<string> GetCombinedMonitorAreaIds(this ICadSession session, ICadCodedValueSource codedValueSource)
	{
		if (session == null)
		{
			return new List<string>();
		}
		return GetCoverageAndMonitorAreas(session, codedValueSource).Select((Code x) => x.Id).ToList();
	}
}
