/*
 * Presents one person involved in an incident. OnUpdateFromModel copies the name, phone, birth
 * date and first usable address into bindable properties. It then builds four detail groups
 * straight from the model: personal info, physical description, comment, and caller-location
 * ANI/ALI data. Finally it sets the summary cell to the name, with the age read back from the
 * built fields. The edit and remove menu items each wrap a pending transaction and are disabled
 * while IsLocalModified is true. Removing first shows a confirmation dialog, and only its confirm
 * button executes the incident's delete-person transaction for this model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;
/// <summary>
/// Basic view model for a CadIncidentInvolvedPerson
/// </summary>
/// <remarks>
/// Subclasses of this should exist where specific information depends on the data source (e.g. ANI/ALI details)
/// </remarks>
public class CadInvolvementPersonViewModel : CadInvolvementBaseViewModel<ICadIncidentInvolvedPerson>
{
    /// <summary>
    /// These backing fields are written only in OnUpdateFromModel, through the private setters
    /// below.
    /// </summary>
    private string? _fullName;
    private DateOnly? _dateOfBirth;
    private string? _phone;
    private string? _address;

    public CadInvolvementPersonViewModel(IUiContext uiContext, ICadFormFactory editingService,
        ICadIncidentPermissionsViewModel permissions, ICadIncidentInvolvedPerson model)
        : base(uiContext.LoggerFactory.CreateLogger<CadInvolvementPersonViewModel>(), uiContext, editingService,
            permissions, model)
    {
    }

    protected override void OnUpdateFromModel(ICadIncidentInvolvedPerson model)
    {
        FullName = model.FullName;
        Phone = model.Phone;
        DateOfBirth = model.DateOfBirth;
        // Takes the FullText of the first address entry whose Address is not null, skipping
        // entries without one. The result is null when no entry qualifies.
        Address = model.Address.ToNonNull().Where(x => x.Address is not null).Select(x => x.Address!.FullText)
            .FirstOrDefault();
        // UpdateDetailFields prepends the roles group, so the final order is roles, personal info,
        // additional info, comment, and ANI/ALI.
        UpdateDetailFields(
            new DisplayFieldCollection(Properties.Resources.Cad_PersonFieldHeaderPersInfo,
                CreatePersonalInfoFields(model), false),
            new DisplayFieldCollection(Properties.Resources.Cad_PersonFieldHeaderAddInfo,
                CreateAdditionalInfoFields(model), true),
            new DisplayFieldCollection(GetPersonCommentField(model.Comment), false),
            new DisplayFieldCollection(Properties.Resources.Cad_PersonFieldHeaderANIInfo,
                CreateAniAliDescriptionFields(model), false));

        // A null or empty name is replaced by the shared no-value text, so the list cell is never
        // blank.
        var summaryText =
            string.IsNullOrEmpty(model.FullName) ? Infrastructure.ViewModels.Properties.Resources.Infrastructure_NoValueReplacement : model.FullName;
        // The secondary text is the Age detail field's value, looked up by label. This only works
        // after UpdateDetailFields, and it is null when no field with that label has a non-blank
        // value.
        UpdateSummaryFields(summaryText, CreateSummaryFromDetailField(Properties.Resources.Cad_PersonFieldAge));

        // DetailTitle is computed from FullName, so a change notification is raised for it
        // explicitly.
        RaisePropertyChanged(nameof(DetailTitle));
    }

    public override string DetailTitle => !string.IsNullOrEmpty(FullName) ? FullName : Properties.Resources.Cad_Person;

    /// <summary>
    /// A null Age converts to an empty string. With Age 42 and roles "Witness", the parts "42" and
    /// "Witness" are joined with " | ".
    /// </summary>
    public override string AdditionalDetails =>
        TextUtil.ConcatenateWithSeparator(" | ", Model.Age.ToString(), base.AdditionalDetails);

    public string? FullName
    {
        get => _fullName;
        private set => SetProperty(ref _fullName, value);
    }

    public string? Phone
    {
        get => _phone;
        private set => SetProperty(ref _phone, value);
    }

    public DateOnly? DateOfBirth
    {
        get => _dateOfBirth;
        private set => SetProperty(ref _dateOfBirth, value);
    }

    public string? Address
    {
        get => _address;
        private set => SetProperty(ref _address, value);
    }

    protected override IPendingTransaction GetUpdateTransaction()
    {
        // Looked up by Key, so each person gets its own pending update transaction. The base class
        // caches it after the first call.
        return Incident.Transactions.UpdatePersonTransactions.GetTransaction(Key);
    }

    // Using the raw model instead of this view model to minimize redundant code
    private static IEnumerable<DisplayFieldViewModel> CreateAniAliDescriptionFields(ICadIncidentInvolvedPerson person)
    {
        // Uses only the first ANI/ALI entry's address, even if that address is null. A null ANIALI
        // list also gives null, and both fields then get null values.
        var address = person.ANIALI?.Select(x => x.Address).FirstOrDefault();
        yield return new DisplayFieldViewModel(Properties.Resources.Cad_PersonFieldAddress, address?.FullText);
        yield return new DisplayFieldViewModel(Properties.Resources.Cad_PersonFieldANI, address?.Description);
    }

    // Using the raw model instead of this view model to minimize redundant code
    private static IEnumerable<DisplayFieldViewModel> CreatePersonalInfoFields(ICadIncidentInvolvedPerson person)
    {
        // Takes the first address entry's Address without filtering, so it may be null. The
        // address field formats it with ConvertAddress.
        var address = person.Address?.Select(x => x.Address).FirstOrDefault();
        yield return new DisplayFieldViewModel(Properties.Resources.Cad_PersonFieldName, person.FullName);
        yield return new DisplayFieldViewModel<ICadIncidentLocationAddress?>(Properties.Resources.Cad_PersonFieldAddress,
            address, DisplayFieldConverters.ConvertAddress);
        yield return new DisplayFieldViewModel(Properties.Resources.Cad_PersonFieldCallback, person.Phone);
        yield return new DisplayFieldViewModel(Properties.Resources.Cad_PersonFieldContactable,
            person.ContactRequested);
        yield return new DisplayFieldViewModel(Properties.Resources.Cad_PersonFieldLicense,
            GetDriverLicense(person));
    }
    
    // Using the raw model instead of this view model to minimize redundant code
    private static IEnumerable<DisplayFieldViewModel> CreateAdditionalInfoFields(ICadIncidentInvolvedPerson person)
    {
        // Each typed field pairs the raw value with a converter that produces the display text,
        // such as a date in the resource-defined birth-date format.
        yield return new DisplayFieldViewModel<DateOnly?>(Properties.Resources.Cad_PersonFieldDOB, person.DateOfBirth,
            x => DisplayFieldConverters.ConvertDate(x, Properties.Resources.Cad_PersonFieldDOBFormat));
        yield return new DisplayFieldViewModel<int?>(Properties.Resources.Cad_PersonFieldAge, person.Age,
            DisplayFieldConverters.ConvertInt);
        yield return new DisplayFieldViewModel<Code?>(
            Properties.Resources.Cad_PersonFieldRace, person.Race, DisplayFieldConverters.ConvertCode);
        yield return new DisplayFieldViewModel<Code?>(
            Properties.Resources.Cad_PersonFieldSex, person.Gender, DisplayFieldConverters.ConvertCode);
        yield return new DisplayFieldViewModel<Code?>(
            Properties.Resources.Cad_PersonFieldHairColor, person.HairColor, DisplayFieldConverters.ConvertCode);
        yield return new DisplayFieldViewModel<Code?>(
            Properties.Resources.Cad_PersonFieldEyeColor, person.EyeColor, DisplayFieldConverters.ConvertCode);
        yield return new DisplayFieldViewModel<double?>(
            Properties.Resources.Cad_PersonFieldHeight, person.Height, DisplayFieldConverters.ConvertHeight);
        yield return new DisplayFieldViewModel<double?>(
            Properties.Resources.Cad_PersonFieldWeight, person.Weight, DisplayFieldConverters.ConvertWeight);
        yield return new DisplayFieldViewModel<Code?>(
            Properties.Resources.Cad_PersonFieldBuild, person.Build,
            DisplayFieldConverters.ConvertCode);
    }

    private static IEnumerable<DisplayFieldViewModel> GetPersonCommentField(string? comment)
    {
        yield return new DisplayFieldViewModel(Properties.Resources.Cad_AdditionalDetailsField, comment);
    }

    private static string GetDriverLicense(ICadIncidentInvolvedPerson person)
    {
        // State "WA" and number "123" give "WA 123". A missing part is dropped without leaving a
        // stray space, and if both are missing the result is an empty string.
        return string.Join(" ", GetDriverLicenseFields(person).Where(x => !string.IsNullOrEmpty(x)));
    }
    
    private static IEnumerable<string?> GetDriverLicenseFields(ICadIncidentInvolvedPerson person)
    {
        // The free-text state is preferred, and the state code's display value is used only when
        // that text is null.
        yield return person.DriverLicenseState ?? person.DriverLicenseStateCode?.DisplayValue;
        yield return person.DriverLicenseNumber;
    }

    protected override EditIncidentMenuItem CreateEditMenuItem()
    {
        // Edit is bound to UpdateTransaction, the same transaction that drives
        // IsLocalModifiedOrUpdating. The predicate blocks editing while a local change is still
        // unconfirmed.
        return new EditIncidentMenuItem(UIContext.LoggerFactory.CreateLogger<EditIncidentMenuItem>(), UIContext,
            UpdateTransaction,
            Properties.Resources.Cad_Edit,
            Edit, () => !IsLocalModified, EditIcon);
    }

    protected override EditIncidentMenuItem CreateDeleteMenuItem()
    {
        // Delete is bound to the incident-wide DeletePersonTransaction instead of a per-person
        // one, and it is blocked by the same IsLocalModified check as edit.
        return new EditIncidentMenuItem(UIContext.LoggerFactory.CreateLogger<EditIncidentMenuItem>(), UIContext,
            Incident.Transactions.DeletePersonTransaction, Properties.Resources.Cad_Remove,
            Delete, () => !IsLocalModified, DeleteIcon);
    }

    public void Edit()
    {
        // Opens the edit dialog for the raw model within this incident. Changes made there flow
        // back through the model, not through this view model.
        UIContext.ShowEditPersonDialog(Incident, Model);
    }

    public void Delete()
    {
        // Cancel only closes the dialog. The Remove button calls DeleteConfirmed, so nothing is
        // deleted without confirmation.
        List<MessageDialogButton> buttons =
        [
            MessageDialogButton.DefaultButton(Properties.Resources.Cad_Remove, DeleteConfirmed),
            MessageDialogButton.CancelButton(Properties.Resources.Cad_Cancel)
        ];
        UIContext.ShowCadMessage(Properties.Resources.Cad_RemovePersonTitle, Properties.Resources.Cad_RemovePersonDescription,
            buttons);
    }

    private void DeleteConfirmed()
    {
        // Executes the delete transaction with this person's model.
        Incident.Transactions.DeletePersonTransaction.Execute(Model);
    }
}
