/*
 * Answers which client features are switched on and raises FeaturesUpdated so holders of earlier
 * answers can ask again. Most checks are parameterless flags. The last four take a form category,
 * a search destination string, or a CAD operation with ownership context.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

namespace Pelravel.Responder.Core.Configuration.Services
{
    public interface IFeatureService
    {
        event EventHandler FeaturesUpdated;
        bool IsRecordsSearchEnabled();
        bool IsCommonQueryEnabled();
        bool IsNotesEnabled();
        bool IsSearchEnabled();
        bool IsCadEnabled();
        bool IsCadSelfInitiateEnabled();
        bool IsCadReportNavigationEnabled();
        bool IsFormsEnabled();
        bool IsCopyFromCallForServiceEnabled();
        bool IsDevToolsEnabled();
        bool IsUwmLayersEnabled();
        bool IsAwareEnabled();
        bool IsImportMediaEnabled();
        bool IsBarcodeScanningEnabled();
        bool IsBiometricsEnabled();
        bool IsDemoToolsEnabled();
        bool IsCustomRouteTrackerEnabled();
        bool IsFormCreatable(FormCategory category);
        bool IsSearchDestinationEnabled(string destination);
        bool RequiresStateLinkAuthentication(string destination);
        /// <summary>
        /// isMyAgency and isMyIncident let the answer depend on who owns the incident.
        /// ICadPermissions.IsOperationAvailable takes the same three parameters.
        /// </summary>
        bool IsCadOperationAvailable(CadIncidentOperation operation, bool isMyAgency, bool isMyIncident);
    }
}
