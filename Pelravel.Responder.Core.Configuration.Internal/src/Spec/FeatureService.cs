/*
 * Answers yes-or-no questions about which features are available by combining the current
 * configuration package's feature flags and forms (read through ISpecFeatures), the package's
 * experimental level and the user's permissions from IPermissionService. Nothing is cached, so
 * every call reflects whatever package and permissions are current at that moment. Changes from
 * either source are re-raised as one FeaturesUpdated event so callers know to ask again. The
 * subscriptions made in the constructor are removed in Dispose.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using System.Linq;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec
{
    public class FeatureService : IFeatureService, IDisposable
    {
        private readonly ISpecFeatures _specFeatures;
        private readonly IPermissionService _permissionService;
        public event EventHandler? FeaturesUpdated;

        public FeatureService(ISpecFeatures specFeatures, IPermissionService permissionService)
        {
            _specFeatures = specFeatures;
            _permissionService = permissionService;
            _specFeatures.FeaturesUpdated += OnFeaturesUpdated;
            _permissionService.PermissionsUpdated += OnFeaturesUpdated;
        }

        /// <summary>
        /// Both source events share this handler; the incoming sender and args are dropped and the
        /// event is re-raised with this service as sender.
        /// </summary>
        private void OnFeaturesUpdated(object? sender, EventArgs args)
        {
            FeaturesUpdated?.Invoke(this, EventArgs.Empty);
        }

        public Task WaitUntilFeaturesAvailableAsync(CancellationToken cancellationToken)
            => _specFeatures.WaitForAvailableSpec(cancellationToken);

        public bool IsRecordsSearchEnabled()
            => IsSpecFeatureEnabled(FeatureFlag.RecordsSearch);
        public bool IsCommonQueryEnabled()
            => IsSpecFeatureEnabled(FeatureFlag.CommonQuery);
        /// <summary>
        /// True when either search kind is on; individual search destinations are checked
        /// separately in IsSearchDestinationEnabled.
        /// </summary>
        public bool IsSearchEnabled()
            => IsRecordsSearchEnabled() ||
            IsCommonQueryEnabled();

        /// <summary>
        /// Returns None whenever the Notes flag is off, whatever the note
        /// configuration says; otherwise NoteConfig.UseEvidenceCollections picks between the two
        /// note types.
        /// </summary>
        public NoteType GetEnabledNoteType()
            => IsSpecFeatureEnabled(FeatureFlag.Notes) ?
                    _permissionService.NoteConfig.UseEvidenceCollections ?
                        NoteType.MediaCollection :
                        NoteType.FullNote :
                    NoteType.None;

        public bool IsNoteDescriptionEnabled()
            => GetEnabledNoteType() == NoteType.FullNote;

        public bool IsCadEnabled()
            => IsSpecFeatureEnabled(FeatureFlag.Cad) &&
            _permissionService.CadPermissions.IsCadAllowed;

        public bool IsCadSelfInitiateEnabled()
            => IsCadEnabled() &&
            _permissionService.CadPermissions.CanSelfInitiate;

        /// <summary>
        /// HasForm looks at every form in the package, deprecated ones included, and gives false
        /// when no package is loaded.
        /// </summary>
        public bool IsCadReportNavigationEnabled()
            => IsCadEnabled() &&
            _specFeatures.HasForm(f => f.FormInfo.IncidentInfo.CanGoToFromCad);

        /// <summary>
        /// Both branches need an alpha package; IsAwareEnabled already requires it, so the extra
        /// IsAlpha check only changes the result for the CAD branch.
        /// </summary>
        public bool IsUwmLayersEnabled()
            => (IsCadEnabled() || IsAwareEnabled()) &&
            IsAlpha();

        public bool IsAwareEnabled()
            => IsSpecFeatureEnabled(FeatureFlag.Aware) &&
            IsAlpha();

        public bool IsImportMediaEnabled()
            => IsSpecFeatureEnabled(FeatureFlag.ImportMedia);

        public bool IsBarcodeScanningEnabled()
            => IsAlpha();
        public bool IsBiometricsEnabled()
            => IsSpecFeatureEnabled(FeatureFlag.BiometricUnlock) &&
            IsAlpha();
        public bool IsSerialNumberAllocationEnabled()
            => _permissionService.RequireSerialNumbers;

        public bool IsPresenceEnabled()
            => true;

        public bool IsNavBarPositionMenuItemEnabled()
            => IsAlpha();

        public bool IsRichTextEnabled()
            => _specFeatures.HasForm(f => f.FormInfo.IsRichTextPresent);
        
        public bool IsFormsEnabled()
            => _specFeatures.HasForm(f => f.FormInfo.IsVisibleOnTimeline);

        public bool IsCopyFromIncidentFormEnabled()
            => _specFeatures.HasForm(f => f.FormInfo.IncidentInfo.IsCopySource);

        /// <summary>
        /// CameraPermissions may be null; the 'is true' pattern turns both null and false into
        /// false.
        /// </summary>
        public bool IsCarCameraEnabled()
            => _permissionService.CameraPermissions?.ManageInCarCamera is true;

        public bool IsBoloEnabled()
            => IsBeta() && _permissionService.AllowViewBOLOs;

        public bool IsPremiseHazardsAttachmentsEnabled()
            => IsAlpha();

        public bool IsDevToolsEnabled()
            => _specFeatures.IsDevToolsEnabled();

        public bool IsDemoToolsEnabled()
            => _specFeatures.IsDemoToolsEnabled();

        private bool IsSpecFeatureEnabled(FeatureFlag flag)
            => _specFeatures.IsFeatureEnabled(flag);

        private bool IsAlpha()
            => IsExperimental(Experimental.Alpha);

        private bool IsBeta()
            => IsExperimental(Experimental.Beta);

        private bool IsExperimental(Experimental experimental)
            => _specFeatures.IsExperimental(experimental);

        /// <summary>
        /// A destination name is enabled only if the current package defines it and its kind passes
        /// IsSearchDestinationPermitted; an unknown name gives false.
        /// </summary>
        public bool IsSearchDestinationEnabled(string destination)
            => TryGetSearchDestination(destination, out var searchDestination) &&
                IsSearchDestinationPermitted(searchDestination);

        /// <summary>
        /// Common Query destinations need the CommonQuery flag and at least one request
        /// type the user may send to that destination; RMS destinations need only the
        /// RecordsSearch flag; any other destination type is never enabled.
        /// </summary>
        private bool IsSearchDestinationPermitted(ISearchDestination searchDestination)
            => searchDestination switch
            {
                CQSearchDestination cqSearchDestination => IsCommonQueryEnabled() && HasPermittedCqRequestTypes(cqSearchDestination),
                RMSSearchDestination => IsRecordsSearchEnabled(),
                _ => false
            };

        private bool HasPermittedCqRequestTypes(CQSearchDestination cqSearchDestination)
        => _permissionService.QueryPermissions.GetPermittedCqRequestTypes(cqSearchDestination).Count > 0;

        /// <summary>
        /// Only permitted Common Query destinations can require this authentication; RMS and
        /// unknown destinations always give false, and the permission check runs before the
        /// authentication requirement is asked.
        /// </summary>
        public bool RequiresStateLinkAuthentication(string destination)
        => TryGetSearchDestination(destination, out var searchDestination) &&
            searchDestination is CQSearchDestination cqSearchDestination &&
            IsSearchDestinationPermitted(cqSearchDestination) &&
            _permissionService.QueryPermissions.HasAuthenticationRequirement(cqSearchDestination);

        private bool TryGetSearchDestination(string destination, out ISearchDestination? searchDestination)
        => _specFeatures.TryGetSearchDestination(destination, out searchDestination);

        /// <summary>
        /// Both conditions must hold: the form allows creation from the timeline and its CcRmsName
        /// is among the names the user may create.
        /// </summary>
        public bool IsFormCreatable(IFormInfo formInfo)
            => formInfo.IsCreatableOnTimeline &&
            _permissionService.AmsPermissions.CreateableCCRmsNames.Contains(formInfo.CcRmsName);

        public bool IsCadOperationAvailable(CadIncidentOperation operation, ICadIncidentInfo incidentInfo)
            => _permissionService.CadPermissions.IsOperationAvailable(operation, incidentInfo);

        /// <summary>
        /// Removes the handlers added in the constructor; after this, source changes no longer
        /// raise FeaturesUpdated.
        /// </summary>
        public void Dispose()
        {
            _specFeatures.FeaturesUpdated -= OnFeaturesUpdated;
            _permissionService.PermissionsUpdated -= OnFeaturesUpdated;
        }
    }
}
