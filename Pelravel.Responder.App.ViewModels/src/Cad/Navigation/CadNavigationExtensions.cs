/*
 * Turns CAD screen requests into navigation calls: each method packs its arguments into
 * NavigationParameters under fixed string keys and sends a view model type to a named region, a
 * dialog or a wizard item. Dialogs and wizard items shown through the internal helpers at the end
 * get a DialogTag entry of "CadDialogTag" added to their parameters. Message, address, entity
 * query and search history dialogs pass the same tag as an argument instead. The receiving view
 * models read these keys, so the key strings here must match what they read.
 * IncidentNavigationParameter carries an incident with optional vehicle data and the action to
 * take once the expanded view opens.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Entity;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Searching;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.MonitorAreas;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Session;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Hazards;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Address = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Address;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Resources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;

namespace Pelravel.Responder.App.ViewModels.Cad.Navigation;

/// <summary>
/// Defines navigation extension methods for CAD apps
/// </summary>
public static class CadNavigationExtensions
{
    /// <summary>
    /// Performs the navigation from one view model type to another
    /// </summary>
    /// <param name="navigationService">The navigation service to perform the navigation on</param>
    /// <returns>A task that completes when the navigation completes</returns>
    public static Task NavigateMainAsync(this INavigationService navigationService)
    {
        // Shows CadViewModel in MainRegion; the incident-based NavigateIncidentExpandedViewAsync
        // overload calls this before anything else.
        return navigationService.NavigateAsync<CadViewModel>("MainRegion");
    }

    public static void ShowIncidentExpandedDialog(this IUiContext uiContext, ICadIncident incident)
    {
        // Wrapping the incident this way leaves VehicleEntityData null and NavigationAction at its
        // ShowSummary default.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            { "IncidentNavParam", new IncidentNavigationParameter(incident) }
        };

        // Opens in CadIncidentDialogRegion through NavigateInDialog; unlike
        // NavigateIncidentExpandedViewAsync, no MainRegion navigation happens first.
        uiContext.NavigateInDialog<CadExpandedIncidentViewModel>("CadIncidentDialogRegion", navigationParameters);
    }

    public static void ShowPreviousIncidentExpandedDialog(this IUiContext uiContext, ICadIncidentPreviousIncident previousIncident)
    {
        // Only the previous incident's inner Incident is passed, under the same key the
        // current-incident dialog uses; previousIncident itself is dereferenced, so it must not be
        // null.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            { "IncidentNavParam", new IncidentNavigationParameter(previousIncident.Incident) }
        };

        uiContext.NavigateInDialog<CadExpandedPreviousIncidentViewModel>("CadIncidentDialogRegion", navigationParameters);
    }

    /// <summary>
    /// Performs the navigation to the expanded incident view
    /// </summary>
    /// <param name="navigationService">The navigation service to perform the navigation on</param>
    /// <param name="incident">The incident to see details for</param>
    /// <param name="vehicleSearchData">The vehicle search data of the incident being worked on</param>
    /// <param name="navigationActions">The navigation action to take after navigating</param>
    /// <returns>A task that completes when the navigation completes</returns>
    public static async Task NavigateIncidentExpandedViewAsync(this INavigationService navigationService, ICadIncident incident, IEntityData vehicleSearchData = null,
        CadIncidentNavigationActions navigationActions = CadIncidentNavigationActions.ShowSummary)
    {
        // CadViewModel is shown in MainRegion and awaited before the expanded view is sent to
        // CadMainRegion, so the two steps always run in that order.
        await NavigateMainAsync(navigationService);

        // Example: the transaction notifier passes only an incident and ShowSummary, which yields
        // a parameter with null VehicleEntityData and NavigationAction ShowSummary.
        IncidentNavigationParameter incidentNavigationParameter = new IncidentNavigationParameter(incident)
        {
            VehicleEntityData = vehicleSearchData,
            NavigationAction = navigationActions
        };

        await NavigateIncidentExpandedViewAsync(navigationService, incidentNavigationParameter);
    }

    /// <summary>
    /// This overload does not navigate MainRegion first; it only sends the expanded view, with the
    /// caller's parameter, to CadMainRegion.
    /// </summary>
    public static async Task NavigateIncidentExpandedViewAsync(this INavigationService navigationService, IncidentNavigationParameter incidentNavigationParameter)
    {
        NavigationParameters navParameters = new NavigationParameters { { "IncidentNavParam", incidentNavigationParameter } };

        await navigationService.NavigateAsync<CadExpandedIncidentViewModel>("CadMainRegion", navParameters);
    }

    public static Task NavigateAddressSearch(this INavigationService navigationService, IMapContext mapContext)
    {
        // The three address search methods share CadAddressSearchRegion and the MapContext key;
        // the detail and routing views also receive the selected address under Details.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            { "MapContext", mapContext }
        };

        return navigationService.NavigateAsync<AddressSearchViewModel>("CadAddressSearchRegion", navigationParameters);
    }

    public static Task NavigateAddressSearchDetail(this INavigationService navigationService, IMapContext mapContext, AddressFieldValueViewModel addressFieldValue)
    {
        NavigationParameters navigationParameters = new NavigationParameters
        {
            { "MapContext", mapContext },
            { "Details", addressFieldValue }
        };

        return navigationService.NavigateAsync<AddressSearchDetailViewModel>("CadAddressSearchRegion", navigationParameters);
    }

    public static Task NavigateAddressSearchRouting(this INavigationService navigationService, IMapContext mapContext, AddressFieldValueViewModel addressFieldValue)
    {
        NavigationParameters navigationParameters = new NavigationParameters
        {
            { "MapContext", mapContext },
            { "Details", addressFieldValue }
        };

        return navigationService.NavigateAsync<AddressSearchRoutingViewModel>("CadAddressSearchRegion", navigationParameters);
    }

    /// <summary>
    /// Performs the navigation from one view model type to another
    /// </summary>
    /// <param name="uiContext">The Ui context containing the navigation service to perform the navigation on</param>
    /// <param name="premiseHazard">The premise hazard to view</param>
    /// <param name="regionName">The name of the region to navigate to</param>
    /// <param name="evidenceId">The evidence ID of the evidence to view</param>
    /// <returns>A task that completes when the navigation completes</returns>
    public static Task NavigateAttachmentMediaViewer(this IUiContext uiContext, ICadPremiseHazard premiseHazard, string regionName = null,
        string evidenceId = null)
    {
        // EvidenceId is added even when null, so the viewer always receives both keys.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            { "PremiseHazard", premiseHazard },
            { "EvidenceId", evidenceId }
        };
        // A null region name falls back to CadMainRegion.
        return uiContext.NavigationService.NavigateAsync<CadHazardMediaViewerViewModel>(regionName ?? "CadMainRegion", navigationParameters);
    }

    public static void NavigateCadEntitySearchHistoryDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback)
    {
        uiContext.NavigateEntitySearchHistoryDialog(entityData, setEntityCallback: setEntityCallback, tag: "CadDialogTag");
    }

    public static void ShowChangeStatusDialog(this IUiContext uiContext, UnitStatusUpdate updateInfo = null)
    {
        // updateInfo may be null; the key is added either way before ShowCadDialog appends the
        // tag.
        NavigationParameters parameters = new NavigationParameters
        {
            { "StatusUpdateInfo", updateInfo }
        };

        uiContext.ShowCadDialog<CadUnitStatusUpdateViewModel>(parameters);
    }

    public static void ShowCreateIncident(this IUiContext context, IEntityData vehicleData = null)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            { "VehicleData", vehicleData }
        };

        context.ShowCadDialog<CreateIncidentDialogViewModel>(parameters);
    }

    public static void ShowEditIncidentDialog(this IUiContext context, ICadIncident incident)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            { "Incident", incident }
        };

        context.ShowCadDialog<EditIncidentDetailsDialogViewModel>(parameters);
    }

    public static void ShowEditPersonDialog(this IUiContext context, ICadIncident incident, ICadIncidentInvolvedPerson person = null, IEntityData entityData = null)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            { "Incident", incident },
            { "Model", person },
            { "EntityData", entityData }
        };

        context.ShowCadDialog<PersonEditDialogViewModel>(parameters);
    }

    public static void ShowEditVehicleDialog(this IUiContext context, ICadIncident incident, ICadIncidentInvolvedVehicle vehicle = null, IEntityData entityData = null)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            { "Incident", incident },
            { "Model", vehicle },
            { "EntityData", entityData }
        };

        context.ShowCadDialog<VehicleEditDialogViewModel>(parameters);
    }

    public static void ShowEditAddressDialog(this IUiContext context, ICadFormFactory editingService, ICadIncident incident)
    {
        // The factory builds an address form from the incident, and the dialog edits that form's
        // AddressField.
        ICadIncidentAddressForm form = editingService.CreateEditLocationForm(incident);

        // The first lambda accepts any non-null value; the second, given a value, writes it into
        // the form field and then executes the incident's address update transaction with the
        // form's DTO.
        AddressFieldDialogParameter parameters = new AddressFieldDialogParameter(
            form.AddressField,
            value => value != null,
            value =>
            {
                // The field is set before ToDto runs, so the DTO is built after the field holds
                // the edited value.
                form.AddressField.SetValueFromEdit(value);
                incident.Transactions.UpdateAddressTransaction.Execute(form.ToDto());
            });

        context.OpenAddressFieldDialog(parameters, tag: "CadDialogTag");
    }

    public static void DisplayEditConfirmationDialog(this IUiContext context, Action closeAction)
    {
        // Cancel returns the user to editing; only Discard runs closeAction.
        MessageDialogButton[] buttons =
        [
            MessageDialogButton.CancelButton(Resources.Infrastructure_ReturnEditing),
            MessageDialogButton.DefaultButton(Resources.Infrastructure_Discard, closeAction)
        ];

        context.ShowCadMessage(Resources.Infrastructure_ExitAndDiscard, Resources.Infrastructure_AllEnteredDataWillBeLost, buttons);
    }

    public static void ShowBookOnDialog(this IUiContext context)
    {
        NavigationParameters parameters = new NavigationParameters();
        // This call goes to DialogService.Show directly, so unlike ShowCadDialog no DialogTag
        // entry is added to the parameters.
        context.DialogService.Show<CadBookOnViewModel>(parameters);
    }

    public static void ShowMonitorAreasDialog(this IUiContext context)
    {
        NavigationParameters parameters = new NavigationParameters();
        // The empty parameters still get the DialogTag entry from ShowCadDialog.
        context.ShowCadDialog<CadMonitorAreasViewModel>(parameters);
    }

    public static void OpenCadEntityQueryDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback = null,
        ICadIncidentKey associatedIncidentKey = null)
    {
        // The query and scan dialogs both receive "CadDialogTag"; the scan call passes its
        // arguments by position.
        uiContext.OpenSimpleEntityQueryDialog(entityData, setEntityCallback: setEntityCallback, associatedIncidentKey: associatedIncidentKey,
            tag: "CadDialogTag");
    }

    public static void OpenCadEntityScanDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback = null,
        ICadIncidentKey associatedIncidentKey = null)
    {
        uiContext.OpenEntityScanDialog(entityData, setEntityCallback, associatedIncidentKey, "CadDialogTag");
    }

    public static void OpenCadSearchResultsDialog(this IUiContext uiContext, SearchHistoryItemViewModel search)
    {
        var parameters = new NavigationParameters
        {
            { "Search", search },
        };
        // The returned task is discarded, so the dialog may still be opening when this method
        // returns.
        uiContext.NavigateCadWizardItemAsync<ISearchResultsDialog>(parameters);
    }

    public static void ShowSelectEntitiesFromIncidentDialog(this IUiContext context, TargetFormInfo targetFormInfo, Action<IIncidentImportData> submitAction,
        ICadIncident incident, bool canSkip)
    {
        // canSkip travels under CanSkipIncidentLink and submitAction under Action for the
        // selection view model to read.
        NavigationParameters parameters = new()
        {
            { "Incident", incident },
            { "TargetFormInfo", targetFormInfo },
            { "Action", submitAction },
            { "CanSkipIncidentLink", canSkip }
        };

        context.NavigateCadWizardItemAsync<SelectEntitiesFromIncidentViewModel>(parameters);
    }

    public static void ShowAssignedIncidentNotification(this IUiContext uiContext, ICadIncident incident, ICadUnit currentUnit,
        IEntityData runVehicleSearchData)
    {
        // runVehicleSearchData goes under VehicleData, the same key ShowCreateIncident uses for
        // its vehicle data.
        NavigationParameters parameters = new NavigationParameters
        {
            { "Incident", incident },
            { "Unit", currentUnit },
            { "VehicleData", runVehicleSearchData }
        };

        uiContext.ShowCadDialog<CadAssignedIncidentNotificationViewModel>(parameters);
    }

    internal static Task NavigateCadWizardItemAsync<T>(this IUiContext uiContext, NavigationParameters parameters) where T : IWizardItemViewModel
    {
        // The caller's parameters object is changed in place before the wizard navigation starts.
        parameters.AddCadDialogTag();

        return uiContext.NavigateWizardItemAsync<T>(parameters);
    }

    internal static void ShowCadDialog<T>(this IUiContext uiContext, NavigationParameters parameters) where T : IDialog
    {
        parameters.AddCadDialogTag();

        uiContext.DialogService.Show<T>(parameters);
    }

    internal static void ShowCadMessage(this IUiContext uiContext, string title, string content, IEnumerable<MessageDialogButton> buttons, MessageDialogIcon icon = MessageDialogIcon.None)
    {
        // The tag is given as a tag argument here, since message dialogs take no
        // NavigationParameters.
        uiContext.DialogService.ShowMessage(title, content, buttons, icon, tag: "CadDialogTag");
    }

    internal static void AddCadDialogTag(this NavigationParameters parameters)
    {
        // The indexer is used, so an existing DialogTag is overwritten and repeated calls add no
        // second entry.
        parameters["DialogTag"] = "CadDialogTag";
    }
}

/// <summary>
/// Value type, so each copy holds its own VehicleEntityData and NavigationAction.
/// </summary>
public struct IncidentNavigationParameter
{
    public IncidentNavigationParameter(ICadIncident incident)
    {
        Incident = incident;
    }

    /// <summary>
    /// Set only by the constructor; the other two properties are init-only and are set in object
    /// initializers.
    /// </summary>
    public readonly ICadIncident Incident { get; }
    public IEntityData VehicleEntityData { get; init; }
    /// <summary>
    /// The ShowSummary default applies whenever a constructor runs;
    /// default(IncidentNavigationParameter) leaves this at the enum's zero value and Incident null.
    /// </summary>
    public CadIncidentNavigationActions NavigationAction { get; init; } = CadIncidentNavigationActions.ShowSummary;
}
