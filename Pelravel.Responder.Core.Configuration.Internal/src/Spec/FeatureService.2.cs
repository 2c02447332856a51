/*
 * Answers feature-availability questions by combining spec-derived flags from ISpecFeatures with
 * the current user's permissions from IPermissionService. Most checks wrap a single spec flag.
 * Several also require the alpha experimental level or a permission on top of that flag. The
 * constructor subscribes to both sources' update events and re-raises each one as FeaturesUpdated,
 * with this service as sender, so listeners know to query again. Search destinations are looked up
 * by name in the spec, then checked against the matching feature flag and query permissions.
 * Dispose removes the subscriptions.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Linq;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec
{
	public class FeatureService : IFeatureService, IDisposable
	{
		private readonly ISpecFeatures _specFeatures;
		private readonly IPermissionService _permissionService;

		public FeatureService(ISpecFeatures specFeatures, IPermissionService permissionService)
		{
			_specFeatures = specFeatures;
			_permissionService = permissionService;
			_specFeatures.FeaturesUpdated += OnFeaturesUpdated;
			_permissionService.PermissionsUpdated += OnFeaturesUpdated;
		}

		public event EventHandler FeaturesUpdated;

		/// <summary>
		/// Both source events arrive here; their original sender and arguments are discarded.
		/// </summary>
		private void OnFeaturesUpdated(object sender, EventArgs args)
		{
			FeaturesUpdated?.Invoke(this, EventArgs.Empty);
		}

		public bool IsRecordsSearchEnabled() => IsSpecFeatureEnabled(FeatureFlag.SearchRms);

		public bool IsCommonQueryEnabled() => IsSpecFeatureEnabled(FeatureFlag.SearchCommonQuery);

		public bool IsSearchEnabled() => IsRecordsSearchEnabled() || IsCommonQueryEnabled();

		public bool IsNotesEnabled() => IsSpecFeatureEnabled(FeatureFlag.Notes);

		/// <summary>
		/// CAD needs both the spec flag and the user's CAD permission, and the self-initiate,
		/// report-navigation and UWM-layer checks build on this result, so losing the permission
		/// turns them off too.
		/// </summary>
		public bool IsCadEnabled() => IsSpecFeatureEnabled(FeatureFlag.Cad) && _permissionService.CadPermissions.IsCadAllowed;

		public bool IsCadSelfInitiateEnabled() => IsCadEnabled() && _permissionService.CadPermissions.CanSelfInitiate;

		/// <summary>
		/// Report navigation also needs the spec to contain at least one form of category
		/// Disposition.
		/// </summary>
		public bool IsCadReportNavigationEnabled() => IsCadEnabled() && _specFeatures.HasFormOfCategory(FormCategory.Disposition);

		/// <summary>
		/// The alpha gate applies even when CAD alone is enabled; on the Aware side it is already
		/// checked inside IsAwareEnabled.
		/// </summary>
		public bool IsUwmLayersEnabled() => (IsCadEnabled() || IsAwareEnabled()) && IsAlpha();

		public bool IsAwareEnabled() => IsSpecFeatureEnabled(FeatureFlag.Aware) && IsAlpha();

		public bool IsImportMediaEnabled() => IsSpecFeatureEnabled(FeatureFlag.ImportMedia);

		/// <summary>
		/// Gated only on the alpha experimental level, with no feature flag.
		/// </summary>
		public bool IsBarcodeScanningEnabled() => IsAlpha();

		public bool IsBiometricsEnabled() => IsSpecFeatureEnabled(FeatureFlag.Fingerprints) && IsAlpha();

		public bool IsCustomRouteTrackerEnabled() => IsAlpha();

		/// <summary>
		/// True when the spec has any form whose category is neither Incident nor Dispatch; a spec
		/// holding only Incident and Dispatch forms gives false.
		/// </summary>
		public bool IsFormsEnabled() => _specFeatures.HasAnyFormCategoryExcluding(FormCategory.Incident, FormCategory.Dispatch);

		public bool IsCopyFromCallForServiceEnabled() => _specFeatures.HasFormOfCategory(FormCategory.CallForService);

		public bool IsDevToolsEnabled() => _specFeatures.IsDevToolsEnabled();

		public bool IsDemoToolsEnabled() => _specFeatures.IsDemoToolsEnabled();

		private bool IsSpecFeatureEnabled(FeatureFlag flag) => _specFeatures.IsFeatureEnabled(flag);

		/// <summary>
		/// Whether alpha applies is decided by the spec's IsExperimental level comparison.
		/// </summary>
		private bool IsAlpha() => IsExperimental(Experimental.Alpha);

		private bool IsExperimental(Experimental experimental) => _specFeatures.IsExperimental(experimental);

		/// <summary>
		/// An unknown destination name, or no spec at all, gives false before any permission is
		/// consulted.
		/// </summary>
		public bool IsSearchDestinationEnabled(string destination)
		{
			return TryGetSearchDestination(destination, out ISearchDestination searchDestination) && IsSearchDestinationPermitted(searchDestination);
		}

		/// <summary>
		/// Common-query destinations need the common-query flag and at least one permitted request
		/// type, RMS destinations need only the records-search flag, and any other destination type
		/// is never enabled.
		/// </summary>
		private bool IsSearchDestinationPermitted(ISearchDestination searchDestination) => searchDestination switch
		{
			CQSearchDestination cqSearchDestination => IsCommonQueryEnabled() && HasPermittedCqRequestTypes(cqSearchDestination),
			RMSSearchDestination => IsRecordsSearchEnabled(),
			_ => false
		};

		private bool HasPermittedCqRequestTypes(CQSearchDestination cqSearchDestination)
		{
			return _permissionService.QueryPermissions.GetPermittedCqRequestTypes(cqSearchDestination).Count != 0;
		}

		/// <summary>
		/// Only common-query destinations can report this, and only after passing the same
		/// permission check as IsSearchDestinationEnabled, so a disabled destination returns false
		/// rather than an authentication requirement.
		/// </summary>
		public bool RequiresStateLinkAuthentication(string destination)
		{
			return TryGetSearchDestination(destination, out ISearchDestination searchDestination)
				   && searchDestination is CQSearchDestination cqSearchDestination
				   && IsSearchDestinationPermitted(cqSearchDestination)
				   && _permissionService.QueryPermissions.HasAuthenticationRequirement(cqSearchDestination);
		}

		private bool TryGetSearchDestination(string destination, out ISearchDestination searchDestination) => _specFeatures.TryGetSearchDestination(destination, out searchDestination);

		/// <summary>
		/// The category must not be one of the four rejected by IsCreatableByClient, and its enum
		/// member value string must appear in the permitted creatable list; Disposition, for
		/// example, is false whatever the permissions say.
		/// </summary>
		public bool IsFormCreatable(FormCategory formCategory)
		{
			return IsCreatableByClient(formCategory) && _permissionService.AmsPermissions.CreatableFormCategories.Contains(formCategory.GetEnumMemberValue());
		}

		private bool IsCreatableByClient(FormCategory category) => category is not (FormCategory.Disposition or FormCategory.Incident or FormCategory.Dispatch or FormCategory.CallForService);

		public bool IsCadOperationAvailable(CadIncidentOperation operation, bool isMyAgency, bool isMyIncident)
		{
			return _permissionService.CadPermissions.IsOperationAvailable(operation, isMyAgency, isMyIncident);
		}

		/// <summary>
		/// Detaches from both sources so their event lists stop referencing this instance.
		/// </summary>
		public void Dispose()
		{
			_specFeatures.FeaturesUpdated -= OnFeaturesUpdated;
			_permissionService.PermissionsUpdated -= OnFeaturesUpdated;
		}
	}
}
