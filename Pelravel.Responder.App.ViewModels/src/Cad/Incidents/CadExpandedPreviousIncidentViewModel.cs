namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

using CadIncidentAddressViewModel = Pelravel.Responder.App.ViewModels.Cad.Incidents.Address.CadLocationViewModel;
using CadIncidentAssignedUnitsViewModel = Pelravel.Responder.App.ViewModels.Cad.Incidents.Units.CadIncidentAssignedUnitsViewModel;

using System.Diagnostics.CodeAnalysis;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

/// <summary>
/// Incident view model specifically for the incudent in a previous shift
/// </summary>
public class CadExpandedPreviousIncidentViewModel : CadExpandedIncidentViewModel
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CadExpandedPreviousIncidentViewModel"/> class.
	/// </summary>
	/// <param name="location">Incident location view model</param>
	[SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters")]
	public CadExpandedPreviousIncidentViewModel(
		ILogger<CadExpandedPreviousIncidentViewModel> logger,
		IUiContext uiContext,
		IMapContext mapContext,
		ICadService cadService,
		ICurrentUnitUpdateService currentUnitUpdateService,
		CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits,
		CadIncidentAddressViewModel location,
		IUserSessionService sessionService,
		ITimeProvider timeProvider,
		ICadIdentityService cadIdentityService,
		IMappingPermissions mappingPermissions)
			: base(logger, uiContext, mapContext, cadService, currentUnitUpdateService, cadIncidentAssignedUnits, location, sessionService, timeProvider, cadIdentityService, mappingPermissions)
	{
	}
}
