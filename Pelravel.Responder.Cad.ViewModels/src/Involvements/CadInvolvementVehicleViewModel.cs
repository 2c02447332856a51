/*
 * View model for a vehicle involved in an incident. OnUpdateFromModel copies the owner, plate,
 * state and comment into notifying properties. It then rebuilds two detail field groups, a titled
 * info group and an owner/comment group, and sets the summary header to the plate or a no-value
 * placeholder. Edit and delete menu items are built from the incident's vehicle transactions, each
 * with a condition that holds only while there is no local modification. Delete asks for
 * confirmation before running its transaction. The summary field types at the end of the file
 * decorate single values for summary display.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Fields;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using System.Collections.Generic;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Cad.ViewModels.Involvements;

public class CadInvolvementVehicleViewModel : CadInvolvementBaseViewModel<ICadIncidentInvolvedVehicle>
{
    #region Private Fields

    private string _owner;
    private string _licensePlate;
    private string _licenseState;
    private string _comment;

    #endregion
    
    #region Constructor

    public CadInvolvementVehicleViewModel(IUiContext uiContext, ICadFormFactory editingService,
        IFeatureService featureService, ICadIncident incident, ICadIncidentInvolvedVehicle model, bool isPreviousIncident)
        : base(uiContext, editingService, featureService, incident, model, isPreviousIncident)
    {
    }

    #endregion

    #region ICadInvolvementViewModel<ICadIncidentInvolvedVehicle> Overrides

    protected override void OnUpdateFromModel(ICadIncidentInvolvedVehicle model)
    {
        Owner = model.Owner;
        LicensePlate = model.LicensePlate;
        LicenseState = model.LicenseState;
        Comment = model.Comment;

        UpdateDetailFields(new DisplayFieldCollection(Resources.Cad_VehicleFieldHeaderInfo, CreateVehicleInfoFields(model), true),
            new DisplayFieldCollection(CreateVehicleDetailsFields(model)));
        
        // An empty or null plate gives the shared no-value placeholder. A whitespace-only plate is
        // kept as is, because IsNullOrEmpty is used here.
        var headerTitle = string.IsNullOrEmpty(model.LicensePlate) ? InfrastructureResources.Infrastructure_NoValueReplacement : model.LicensePlate;
        UpdateSummaryFields(headerTitle);
    }

    public override string DetailTitle { get => Resources.Cad_Vehicle; }

    public string Owner
    {
        get => _owner;
        private set => SetProperty(ref _owner, value);
    }
    
    public string LicensePlate
    {
        get => _licensePlate;
        private set => SetProperty(ref _licensePlate, value);
    }
    
    public string LicenseState
    {
        get => _licenseState;
        private set => SetProperty(ref _licenseState, value);
    }
    
    public string Comment
    {
        get => _comment;
        private set => SetProperty(ref _comment, value);
    }

    #region AdditionalDetails

    protected override IPendingTransaction GetUpdateTransaction()
    {
        // The update transaction is found by this involvement's key among the incident's vehicle
        // update transactions.
        return Incident.Transactions.UpdateVehicleTransactions.GetTransaction(Key);
    }

    /// <inheritdoc />
    public override string AdditionalDetails => CreateAdditionalDetailsWithFallback();

    /// <summary>
    /// Joins the colour, make and style summaries with spaces. If the joined text is null, empty or
    /// whitespace, the base class's additional details are used instead. For example, when all
    /// three summaries are empty, the result is blank whether or not the helper keeps empty parts,
    /// so the fallback applies.
    /// </summary>
    private string CreateAdditionalDetailsWithFallback()
    {
        var detailsString = GetAdditionalDetailFields().ConcatenateWithSeparator(" ");
        return string.IsNullOrWhiteSpace(detailsString) ? base.AdditionalDetails : detailsString;
    }

    /// <summary>
    /// Uses the same label resources that CreateVehicleInfoFields gives the colour, make and style
    /// fields, so those labels must stay in step.
    /// </summary>
    private IEnumerable<string> GetAdditionalDetailFields()
    {
        yield return CreateSummaryFromDetailField(Resources.Cad_VehicleFieldColor);
        yield return CreateSummaryFromDetailField(Resources.Cad_VehicleFieldMake);
        yield return CreateSummaryFromDetailField(Resources.Cad_VehicleFieldStyle);
    }
    #endregion

    private static IEnumerable<DisplayFieldViewModel> CreateVehicleInfoFields(ICadIncidentInvolvedVehicle vehicle)
    {
        yield return new DisplayFieldViewModel(Resources.Cad_VehicleFieldLicense, vehicle.LicensePlate);
        // The free-text state is preferred. When it is null, empty or whitespace, the display form
        // of the state code is shown instead.
        yield return new DisplayFieldViewModel(Resources.Cad_VehicleFieldState, !string.IsNullOrWhiteSpace(vehicle.LicenseState) ? vehicle.LicenseState : vehicle.LicenseStateCode.ToDisplayString());
        yield return new DisplayFieldViewModel<Code>(Resources.Cad_VehicleFieldColor, vehicle.PrimaryColor, DisplayFieldConverters.ConvertCode);
        // The coded make's display string is preferred. The make alias is used only when that code
        // is null.
        yield return new DisplayFieldViewModel(Resources.Cad_VehicleFieldMake, vehicle.Make is not null ? vehicle.Make.ToDisplayString() : vehicle.MakeAlias);
        yield return new DisplayFieldViewModel<Code>(Resources.Cad_VehicleFieldStyle, vehicle.Style, DisplayFieldConverters.ConvertCode);
        yield return new DisplayFieldViewModel(Resources.Cad_VehicleFieldVIN, vehicle.Vin);
        yield return new DisplayFieldViewModel<Code>(Resources.Cad_VehicleFieldLicenseType, vehicle.LicenseType, DisplayFieldConverters.ConvertCode);
        // When the nullable expiration has no value, its ToString yields an empty string.
        yield return new DisplayFieldViewModel<YearMonth?>(Resources.Cad_VehicleFieldExpiration, vehicle.LicenseExpirationDate, x => x.ToString());
    }

    private static IEnumerable<DisplayFieldViewModel> CreateVehicleDetailsFields(ICadIncidentInvolvedVehicle vehicle)
    {
        yield return new DisplayFieldViewModel(Resources.Cad_VehicleFieldOwner, vehicle.Owner);
        yield return new DisplayFieldViewModel(Resources.Cad_AdditionalDetails, vehicle.Comment);
    }

    #endregion

    #region Menu Item Overrides

    protected override EditIncidentMenuItem CreateEditMenuItem()
    {
        // Built with this vehicle's update transaction and a condition that is true only while
        // IsLocalModified is false.
        return new EditIncidentMenuItem(null, UIContext, UpdateTransaction,
            Resources.Cad_Edit, Edit, () => !IsLocalModified, EditIcon);
    }

    protected override EditIncidentMenuItem CreateDeleteMenuItem()
    {
        // Uses the incident-wide delete-vehicle transaction rather than a per-key one. The model
        // to delete is supplied when Delete executes it.
        return new EditIncidentMenuItem(null, UIContext, Incident.Transactions.DeleteVehicleTransaction,
            Resources.Cad_Remove, Delete, () => !IsLocalModified, DeleteIcon);
    }

    public void Edit()
    {
        UIContext.ShowEditVehicleDialog(Incident, Model);
    }

    public void Delete()
    {
        // The transaction executes only from the Remove button's callback, and choosing Cancel
        // runs no transaction here.
        var buttons = new List<MessageDialogButton>(2)
        {
            MessageDialogButton.DefaultButton(Resources.Cad_Remove, () => Incident.Transactions.DeleteVehicleTransaction.Execute(Model)),
            MessageDialogButton.CancelButton(Resources.Cad_Cancel)
        };
        UIContext.DialogService.ShowMessage(Resources.Cad_RemoveVehicleTitle, Resources.Cad_RemoveVehicleDescription,
            buttons, MessageDialogIcon.Alert);
    }
    #endregion
}

/// <summary>
/// Base for summary entries whose value is fixed at construction. Value is virtual so subclasses
/// can decorate it.
/// </summary>
public abstract class SummaryFieldBase : ViewModelBase
{
    protected SummaryFieldBase(string value)
    {
        Value = value;
    }

    public virtual string Value { get; }
}

public class SummaryStringField : SummaryFieldBase
{
    /// <summary>
    /// Defaults to a comma and a space.
    /// </summary>
    private string _separator;

    public SummaryStringField(string value, bool isBold = false) : base(value)
    {
        IsBold = isBold;
        _separator = ", ";
    }

    /// <summary>
    /// A null, empty or whitespace separator leaves the value undecorated. Example: "ABC123" with
    /// the default separator gives "ABC123, ", and with separator "" it gives "ABC123".
    /// </summary>
    public override string Value => string.IsNullOrWhiteSpace(Separator) ? base.Value : base.Value + Separator;

    public bool IsBold { get; }

    public string Separator
    {
        get => _separator;
        set
        {
            // Value depends on Separator, so a change reported by SetProperty also raises a
            // notification for Value.
            if (SetProperty(ref _separator, value))
            {
                RaisePropertyChanged(nameof(Value));
            }
        }
    }
}

/// <summary>
/// Holds only the plain value, with no separator added.
/// </summary>
public class SummaryChipField : SummaryFieldBase
{
    public SummaryChipField(string value) : base(value)
    {
    }
}
