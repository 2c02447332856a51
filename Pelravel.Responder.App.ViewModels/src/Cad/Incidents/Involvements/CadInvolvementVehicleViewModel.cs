/*
 * Presents one vehicle involved in an incident as bindable properties, two groups of detail
 * fields, a summary title and edit and remove menu items. The base passes the model to
 * OnUpdateFromModel, which copies owner, plate, state and comment and then rebuilds the fields and
 * the summary. The additional-details text is built from the Color, Make and Style summaries. Both
 * menu items get a predicate that is true only while IsLocalModified is false. Remove shows a
 * confirmation dialog first, and only its Remove button runs the delete transaction.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;

public class CadInvolvementVehicleViewModel : CadInvolvementBaseViewModel<ICadIncidentInvolvedVehicle>
{
	private string _owner;
	private string _licensePlate;
	private string _licenseState;
	private string _comment;

	public CadInvolvementVehicleViewModel(
		IUiContext uiContext,
		ICadFormFactory editingService,
		ICadIncidentPermissionsViewModel permissions,
		ICadIncidentInvolvedVehicle model)
		: base(
			uiContext.LoggerFactory.CreateLogger<CadInvolvementVehicleViewModel>(),
			uiContext,
			editingService,
			permissions,
			model)
	{
	}

	protected override void OnUpdateFromModel(ICadIncidentInvolvedVehicle model)
	{
		Owner = model.Owner;
		LicensePlate = model.LicensePlate;
		LicenseState = model.LicenseState;
		Comment = model.Comment;

		UpdateDetailFields(
			new DisplayFieldCollection(Resources.Cad_VehicleFieldHeaderInfo, CreateVehicleInfoFields(model), true),
			new DisplayFieldCollection(CreateVehicleDetailsFields(model), false));

		// A null or empty plate shows the shared no-value text in the summary, while DetailTitle
		// falls back to the vehicle caption instead.
		var title = string.IsNullOrEmpty(model.LicensePlate) ? Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_NoValueReplacement : model.LicensePlate;
		UpdateSummaryFields(title);

		// DetailTitle is computed from LicensePlate and has no setter, so its change is raised
		// here after the plate has been set.
		RaisePropertyChanged(nameof(DetailTitle));
	}

	/// <summary>
	/// Shows the plate when there is one, otherwise the generic vehicle caption.
	/// </summary>
	public override string DetailTitle
	{
		get
		{
			if (!string.IsNullOrEmpty(LicensePlate))
			{
				return LicensePlate;
			}

			return Resources.Cad_Vehicle;
		}
	}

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

	protected override IPendingTransaction GetUpdateTransaction()
	{
		// The pending update transaction is looked up by this involvement's Key.
		return Incident.Transactions.UpdateVehicleTransactions.GetTransaction(Key);
	}

	public override string AdditionalDetails => CreateAdditionalDetailsWithFallback();

	private string CreateAdditionalDetailsWithFallback()
	{
		// With summaries "Red", "Ford" and "Sedan" the result is "Red Ford Sedan".
		var additionalDetails = TextUtil.ConcatenateWithSeparator(GetAdditionalDetailFields(), " ");
		// Blank or whitespace-only text falls back to the base class's details.
		if (string.IsNullOrWhiteSpace(additionalDetails))
		{
			return base.AdditionalDetails;
		}

		return additionalDetails;
	}

	private IEnumerable<string> GetAdditionalDetailFields()
	{
		// The labels passed here are the same resource strings used for the info fields built in
		// CreateVehicleInfoFields.
		yield return CreateSummaryFromDetailField(Resources.Cad_VehicleFieldColor);
		yield return CreateSummaryFromDetailField(Resources.Cad_VehicleFieldMake);
		yield return CreateSummaryFromDetailField(Resources.Cad_VehicleFieldStyle);
	}

	private static IEnumerable<DisplayFieldViewModel> CreateVehicleInfoFields(ICadIncidentInvolvedVehicle vehicle)
	{
		yield return new(Resources.Cad_VehicleFieldLicense, vehicle.LicensePlate);
		// A blank state name falls back to the display string of the state code.
		yield return new(
			Resources.Cad_VehicleFieldState,
			string.IsNullOrWhiteSpace(vehicle.LicenseState) ? vehicle.LicenseStateCode.ToDisplayString() : vehicle.LicenseState);
		yield return new DisplayFieldViewModel<Core.Configuration.Models.Shared.CodeTable.Code>(
			Resources.Cad_VehicleFieldColor,
			vehicle.PrimaryColor,
			DisplayFieldConverters.ConvertCode);

		// The Make code is preferred, and the free-text alias is used only when Make is null.
		yield return new DisplayFieldViewModel(
			Resources.Cad_VehicleFieldMake,
			vehicle.Make != null ? vehicle.Make.ToDisplayString() : vehicle.MakeAlias);

		yield return new DisplayFieldViewModel<Core.Configuration.Models.Shared.CodeTable.Code>(
			Resources.Cad_VehicleFieldStyle,
			vehicle.Style,
			DisplayFieldConverters.ConvertCode);

		yield return new(Resources.Cad_VehicleFieldVIN, vehicle.Vin);

		yield return new DisplayFieldViewModel<Core.Configuration.Models.Shared.CodeTable.Code>(
			Resources.Cad_VehicleFieldLicenseType,
			vehicle.LicenseType,
			DisplayFieldConverters.ConvertCode);

		// A missing expiration formats as an empty string, because ToString on a null YearMonth?
		// returns "".
		yield return new DisplayFieldViewModel<YearMonth?>(
			Resources.Cad_VehicleFieldExpiration,
			vehicle.LicenseExpirationDate,
			x => x.ToString());
	}

	private static IEnumerable<DisplayFieldViewModel> CreateVehicleDetailsFields(ICadIncidentInvolvedVehicle vehicle)
	{
		yield return new(Resources.Cad_VehicleFieldOwner, vehicle.Owner);
		yield return new(Resources.Cad_AdditionalDetails, vehicle.Comment);
	}

	protected override EditIncidentMenuItem CreateEditMenuItem() =>
		new(
			UIContext.LoggerFactory.CreateLogger<EditIncidentMenuItem>(),
			UIContext,
			UpdateTransaction,
			Resources.Cad_Edit,
			Edit,
			() => !IsLocalModified,
			EditIcon);

	protected override EditIncidentMenuItem CreateDeleteMenuItem() =>
		new(
			UIContext.LoggerFactory.CreateLogger<EditIncidentMenuItem>(),
			UIContext,
			Incident.Transactions.DeleteVehicleTransaction,
			Resources.Cad_Remove,
			Delete,
			() => !IsLocalModified,
			DeleteIcon);

	public void Edit()
	{
		UIContext.ShowEditVehicleDialog(Incident, Model);
	}

	/// <summary>
	/// Nothing is removed here. The dialog's Remove button calls DeleteConfirmed, and Cancel does
	/// nothing.
	/// </summary>
	public void Delete()
	{
		var buttons = new List<MessageDialogButton>
		{
			MessageDialogButton.DefaultButton(Resources.Cad_Remove, DeleteConfirmed),
			MessageDialogButton.CancelButton(Resources.Cad_Cancel)
		};

		UIContext.ShowCadMessage(Resources.Cad_RemoveVehicleTitle, Resources.Cad_RemoveVehicleDescription, buttons);
	}

	private void DeleteConfirmed()
	{
		// The delete transaction receives the whole model, not just its key.
		Incident.Transactions.DeleteVehicleTransaction.Execute(Model);
	}
}
