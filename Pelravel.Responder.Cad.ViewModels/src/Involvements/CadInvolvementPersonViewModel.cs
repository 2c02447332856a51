/*
 * Presents one person involved in a CAD incident as a bindable view model. OnUpdateFromModel
 * copies the person's name, phone, date of birth and first usable address into properties. It also
 * builds four groups of detail fields and a summary whose value comes from the age field. The edit
 * and delete menu items are bound to the incident's person update and delete transactions. Both
 * are enabled only while the view has no local modifications, and deleting asks for confirmation
 * in a message dialog first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Cad.ViewModels.Fields;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

namespace Pelravel.Responder.Cad.ViewModels.Involvements;

public class CadInvolvementPersonViewModel : CadInvolvementBaseViewModel<ICadIncidentInvolvedPerson>
{
  /// <summary>
  /// Backing fields for the bindable properties; their setters are private, so only
  /// OnUpdateFromModel changes them, each through SetProperty.
  /// </summary>
  private string _fullName;
  private DateOnly? _dateOfBirth;
  private string _phone;
  private string _address;

  public CadInvolvementPersonViewModel(
    IUiContext uiContext,
    ICadFormFactory editingService,
    IFeatureService featureService,
    ICadIncident incident,
    ICadIncidentInvolvedPerson model,
    bool isPreviousIncident)
    : base(uiContext, editingService, featureService, incident, model, isPreviousIncident)
  {
  }

  protected override void OnUpdateFromModel(ICadIncidentInvolvedPerson model)
  {
    FullName = model.FullName;
    Phone = model.Phone;
    DateOfBirth = model.DateOfBirth;
    // Entries whose Address is null are skipped, and the full text of the first remaining entry is
    // used; with no such entry Address becomes null.
    Address = model.Address.ToNonNull().Where(x => x.Address != null).Select(x => x.Address.FullText)
      .FirstOrDefault();

    // The groups appear in this order: personal info, additional info, an unheaded comment group,
    // then ANI/ALI info.
    UpdateDetailFields(
      new DisplayFieldCollection(
        Resources.Cad_PersonFieldHeaderPersInfo,
        CreatePersonalInfoFields(model)),
      new DisplayFieldCollection(
        Resources.Cad_PersonFieldHeaderAddInfo,
        CreateAdditionalInfoFields(model),
        true),
      new DisplayFieldCollection(
        GetPersonCommentField(model.Comment)),
      new DisplayFieldCollection(
        Resources.Cad_PersonFieldHeaderANIInfo,
        CreateAniAliDescriptionFields(model)));

    // A null or empty name is shown as the shared no-value placeholder rather than a blank title.
    var summaryTitle = string.IsNullOrEmpty(model.FullName) ? Infrastructure.ViewModels.Properties.Resources.Infrastructure_NoValueReplacement : model.FullName;

    // The summary takes its value from the detail field labelled with the age resource, so this
    // label must match the one used in CreateAdditionalInfoFields.
    UpdateSummaryFields(summaryTitle,
      CreateSummaryFromDetailField(Resources.Cad_PersonFieldAge));
  }

  public override string DetailTitle => Resources.Cad_Person;

  public string FullName
  {
    get => _fullName;
    private set => SetProperty(ref _fullName, value);
  }

  public string Phone
  {
    get => _phone;
    private set => SetProperty(ref _phone, value);
  }

  public DateOnly? DateOfBirth
  {
    get => _dateOfBirth;
    private set => SetProperty(ref _dateOfBirth, value);
  }

  public string Address
  {
    get => _address;
    private set => SetProperty(ref _address, value);
  }

  /// <summary>
  /// Looks up this person's pending update transaction by Key.
  /// </summary>
  protected override IPendingTransaction GetUpdateTransaction() =>
    Incident.Transactions.UpdatePersonTransactions.GetTransaction(Key);

  private static IEnumerable<DisplayFieldViewModel> CreateAniAliDescriptionFields(ICadIncidentInvolvedPerson person)
  {
    // Only the first ANIALI entry is read; if ANIALI is null or empty, the address is null and
    // both fields below still appear with null values.
    var address = person.ANIALI?.Select(x => x.Address).FirstOrDefault();
    yield return new DisplayFieldViewModel(Resources.Cad_PersonFieldAddress, address?.FullText);
    yield return new DisplayFieldViewModel(Resources.Cad_PersonFieldANI, address?.Description);
  }

  private static IEnumerable<DisplayFieldViewModel> CreatePersonalInfoFields(ICadIncidentInvolvedPerson person)
  {
    // Here the first entry's Address is taken as is, without skipping entries whose Address is
    // null, so this field can be empty while the Address property has a value.
    var address = person.Address?.Select(x => x.Address).FirstOrDefault();
    yield return new DisplayFieldViewModel(Resources.Cad_PersonFieldName, person.FullName);
    yield return new DisplayFieldViewModel<ICadIncidentLocationAddress>(Resources.Cad_PersonFieldAddress, address,
      DisplayFieldConverters.ConvertAddress);
    yield return new DisplayFieldViewModel(Resources.Cad_PersonFieldCallback, person.Phone);
    yield return new DisplayFieldViewModel(Resources.Cad_PersonFieldContactable, person.ContactRequested);
    // The licence state and number are combined into one field here.
    yield return new DisplayFieldViewModel(Resources.Cad_PersonFieldLicense, GetDriverLicense(person));
  }

  private static IEnumerable<DisplayFieldViewModel> CreateAdditionalInfoFields(ICadIncidentInvolvedPerson person)
  {
    yield return new DisplayFieldViewModel<DateOnly?>(Resources.Cad_PersonFieldDOB, person.DateOfBirth,
      x => DisplayFieldConverters.ConvertDate(x, Resources.Cad_PersonFieldDOBFormat));
    yield return new DisplayFieldViewModel<int?>(Resources.Cad_PersonFieldAge, person.Age,
      DisplayFieldConverters.ConvertInt);
    yield return new DisplayFieldViewModel<Core.Configuration.Models.Shared.CodeTable.Code>(Resources.Cad_PersonFieldRace,
      person.Race, DisplayFieldConverters.ConvertCode);
    yield return new DisplayFieldViewModel<Core.Configuration.Models.Shared.CodeTable.Code>(Resources.Cad_PersonFieldSex,
      person.Gender, DisplayFieldConverters.ConvertCode);
    yield return new DisplayFieldViewModel<Core.Configuration.Models.Shared.CodeTable.Code>(
      Resources.Cad_PersonFieldHairColor, person.HairColor, DisplayFieldConverters.ConvertCode);
    yield return new DisplayFieldViewModel<Core.Configuration.Models.Shared.CodeTable.Code>(
      Resources.Cad_PersonFieldEyeColor, person.EyeColor, DisplayFieldConverters.ConvertCode);
    yield return new DisplayFieldViewModel<double?>(Resources.Cad_PersonFieldHeight, person.Height,
      DisplayFieldConverters.ConvertHeight);
    yield return new DisplayFieldViewModel<double?>(Resources.Cad_PersonFieldWeight, person.Weight,
      DisplayFieldConverters.ConvertWeight);
    yield return new DisplayFieldViewModel<Core.Configuration.Models.Shared.CodeTable.Code>(Resources.Cad_PersonFieldBuild,
      person.Build, DisplayFieldConverters.ConvertCode);
  }

  private static IEnumerable<DisplayFieldViewModel> GetPersonCommentField(string comment)
  {
    yield return new DisplayFieldViewModel(Resources.Cad_AdditionalDetailsField, comment);
  }

  private static string GetDriverLicense(ICadIncidentInvolvedPerson person)
  {
    // Null or empty parts are dropped before joining with a space. For example, state "WA" with a
    // null number gives "WA", and both missing gives an empty string.
    return string.Join(" ", GetDriverLicenseFields(person).Where(x => !string.IsNullOrEmpty(x)));
  }

  private static IEnumerable<string> GetDriverLicenseFields(ICadIncidentInvolvedPerson person)
  {
    yield return person.DriverLicenseState;
    yield return person.DriverLicenseNumber;
  }

  /// <summary>
  /// Edit is offered only while IsLocalModified is false, so unsaved local changes block starting
  /// another edit.
  /// </summary>
  protected override EditIncidentMenuItem CreateEditMenuItem() =>
    new(null, UIContext, UpdateTransaction, Resources.Cad_Edit, Edit, () => !IsLocalModified,
      EditIcon);

  /// <summary>
  /// Remove has the same IsLocalModified guard and is tied to the incident's delete-person
  /// transaction.
  /// </summary>
  protected override EditIncidentMenuItem CreateDeleteMenuItem() => new(null, UIContext,
    Incident.Transactions.DeletePersonTransaction,
    Resources.Cad_Remove, Delete, () => !IsLocalModified, DeleteIcon);

  public void Edit()
  {
    // Opens the person edit dialog for this incident and model; any save happens there.
    UIContext.ShowEditPersonDialog(Incident, Model);
  }

  public void Delete()
  {
    // The delete transaction runs only if Remove is pressed, and Cancel closes the dialog without
    // deleting.
    var buttons = new List<MessageDialogButton>
    {
      MessageDialogButton.DefaultButton(Resources.Cad_Remove,
        () => Incident.Transactions.DeletePersonTransaction.Execute(Model)),
      MessageDialogButton.CancelButton(Resources.Cad_Cancel)
    };

    UIContext.DialogService.ShowMessage(Resources.Cad_RemovePersonTitle,
      Resources.Cad_RemovePersonDescription, buttons);
  }
}
