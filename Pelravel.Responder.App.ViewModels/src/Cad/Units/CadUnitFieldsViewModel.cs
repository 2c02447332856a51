/*
 * Builds the display sections for one CAD unit and rebuilds them whenever the unit reports a
 * change or the incident section is switched on or off. Change events are marshalled through the
 * dispatch service, so every rebuild after the first runs on the UI thread. The first rebuild runs
 * in the constructor. Each rebuild replaces Fields with a new list and re-evaluates the lazily
 * created navigation command. Destroy must be called to detach from the unit's ContentsChanged
 * event. DisplayFieldWithTime adds an optional timestamp to a plain display field, and it is used
 * for the status and last comment rows.
 */
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

#pragma warning disable CA1001

namespace Pelravel.Responder.App.ViewModels.Cad.Units;

/// <summary>
/// View model that formats and returns the details of a passed in CAD unit.
/// </summary>
public class CadUnitFieldsViewModel : BaseLoggingViewModel, IDestructible
{
  /// <summary>
  /// May be null: every member checks for null before using it, and a null unit yields an empty
  /// field list.
  /// </summary>
  private readonly ICadUnit _unit;

  /// <summary>
  /// Stays null until NavigateIncidentCommand is first read, so RefreshFields skips
  /// RaiseCanExecuteChanged before then.
  /// </summary>
  [CanBeNull]
  private ActionCommandBase _navigateIncidentCommand;
  
  private bool _showIncidentFields;
  
  [CanBeNull]
  private IEnumerable<DisplayFieldCollection> _fields;
  
  private bool _isBusy;

  /// <summary>Initialises a new instance of the <see cref="CadUnitFieldsViewModel" /> class.</summary>
  /// <param name="unit">The CAD unit the view model is formatting.</param>
  /// <param name="logger">Logging service.</param>
  /// <param name="uiContext">The UI context of the application.</param>
  public CadUnitFieldsViewModel(ICadUnit unit, ILogger<CadUnitFieldsViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
  {
    _unit = unit;
    // This subscription is paired with the removal in Destroy. Without Destroy, the unit keeps a
    // reference to this view model through the handler.
    if (_unit is not null)
      _unit.ContentsChanged += UnitOnContentsChanged;

    // Runs synchronously on the constructing thread, not through the dispatcher, so Fields is set
    // before the constructor returns.
    RefreshFields();
  }

  /// <summary>
  /// Gets or sets a value indicating whether to include the incident fields.
  /// </summary>
  public bool ShowIncidentFields
  {
    get => _showIncidentFields;
    set
    {
      // SetProperty returns true only when the value actually changes, so setting the same value
      // again does not queue a rebuild.
      if (SetProperty(ref _showIncidentFields, value))
        Refresh();
    }
  }

  /// <summary>Gets the command used to navigate to the details of the incident the unit is assigned to..</summary>
  [CanBeNull]
  public ICommand NavigateIncidentCommand => _navigateIncidentCommand ??= CreateCommand(UserAction.CadNavigateIncident, NavigateIncident, CanNavigateIncident).WithAdditionalScopes(s => s.Unit(_unit));

  private bool CanNavigateIncident()
  {
    // True only when the unit currently has an assigned incident. RefreshFields re-raises this
    // check after each rebuild.
    return _unit?.AssignedIncidents.AssignedIncident?.Incident is not null;
  }

  private async Task NavigateIncident()
  {
    // The incident is read again at execution time because the assignment may have changed since
    // CanExecute was evaluated.
    ICadIncident incident = _unit?.AssignedIncidents.AssignedIncident?.Incident;
    if (incident is not null)
    {
      // Tags the log entries written during navigation with this incident.
      using (_logger.NewScope(s => s.Incident(incident)))
      {
        await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(incident, navigationActions: CadIncidentNavigationActions.ShowSummary);
      }
    }
  }

  /// <summary>Gets the formatted fields of the unit.</summary>
  public IEnumerable<DisplayFieldCollection> Fields
  {
    get => _fields;
    private set => SetProperty(ref _fields, value);
  }

  /// <summary>Gets a value indicating whether this view model is working on loading the unit details.</summary>
  public bool IsBusy
  {
    get => _isBusy;
    private set => SetProperty(ref _isBusy, value);
  }

  /// <summary>
  /// The unit may raise this event from any thread, so the handler only queues a rebuild instead of
  /// rebuilding directly.
  /// </summary>
  private void UnitOnContentsChanged(object sender, EventArgs e)
  {
    Refresh();
  }

  private void Refresh()
  {
    // The returned task is not awaited. The rebuild happens later, once the dispatch service runs
    // it.
    _uiContext.DispatchService.InvokeAsync(RefreshFields, default);
  }

  private void RefreshFields()
  {
    // Until details are available, IsBusy is true and Fields becomes an empty list.
    bool detailsAvailable = _unit is { DetailsAvailable: true };
    IsBusy = !detailsAvailable;
    List<DisplayFieldCollection> displayFieldCollectionList = new List<DisplayFieldCollection>();
    if (detailsAvailable)
    {
      if (ShowIncidentFields)
      {
        // The incident section is listed first and the unit section second. With no assigned
        // incident, CreateIncidentFields yields nothing and the section is empty.
        DisplayFieldCollection incidentFieldCollection = new DisplayFieldCollection(Resources.Cad_UnitAssignmentHeaderInfo, CreateIncidentFields(_unit.AssignedIncidents?.AssignedIncident?.Incident), false);
        DisplayFieldCollection unitFieldCollection = new DisplayFieldCollection(Resources.Cad_UnitHeaderInfo, CreateUnitFields(_unit), false);
        displayFieldCollectionList.Add(incidentFieldCollection);
        displayFieldCollectionList.Add(unitFieldCollection);
      }
      else
      {
        DisplayFieldCollection displayFieldCollection = new DisplayFieldCollection(CreateUnitFields(_unit), false);
        displayFieldCollectionList.Add(displayFieldCollection);
      }
    }
    // A new list is assigned on every rebuild, including an empty one when details are
    // unavailable.
    Fields = displayFieldCollectionList;
    // Whether navigation is possible depends on the unit state that just changed, so bound
    // controls re-query CanExecute.
    _navigateIncidentCommand?.RaiseCanExecuteChanged();
  }

  private static IEnumerable<DisplayFieldViewModel> CreateIncidentFields(ICadIncident incident)
  {
    if (incident is not null)
    {
      string nature = incident.Nature?.Nature?.DisplayStringPreferDisplayValue();
      string modifyingCircumstance = DisplayFieldConverters.ConvertCode(incident.Nature?.ModifyingCircumstance);
      // The nature and the converted modifying-circumstance code are joined with " | ", for
      // example "Fire | Residential". The pair becomes the label of a single row whose value is
      // the location text.
      string label = TextUtil.ConcatenateWithSeparator(" | ", nature, modifyingCircumstance);
      yield return new DisplayFieldViewModel(label, incident.Location?.DisplayText, false);
    }
  }

  /// <summary>
  /// This is an iterator, so its body runs only when the sequence is enumerated and reads the unit
  /// as it is at that moment.
  /// </summary>
  private IEnumerable<DisplayFieldViewModel> CreateUnitFields(ICadUnit unit)
  {
    if (unit is not null)
    {
      yield return new DisplayFieldViewModel(Resources.Cad_UnitDescription, unit.Description, false);
      IReadOnlyCollection<ICadUnitPersonnel> personnel = unit.Personnel;
      if (personnel != null && personnel.Count > 0)
      {
        // A header row showing the crew count, followed by one row per person.
        yield return new LabelOnlyDisplayViewModel(string.Format(Resources.Cad_UnitPersonnel, unit.Personnel.Count));
        foreach (ICadUnitPersonnel person in unit.Personnel)
        {
          // The row has no label. The value is the name built by GetPersonnelName.
          yield return new DisplayFieldViewModel(null, value: GetPersonnelName(person), false);
          if (!string.IsNullOrEmpty(person.PhoneNumber))
          {
            // The lambda captures this person, so each copy button puts its own person's number on
            // the clipboard. The action is logged as CopyToClipboard.
            ActionDisplayFieldCommandViewModel fieldViewModel = new ActionDisplayFieldCommandViewModel(new LoggingActionCommand(_logger, UserAction.CopyToClipboard, () => _uiContext.ClipboardManager.SetText(person.PhoneNumber)), person.PhoneNumber, "IconCopy", InfrastructureResources.Infrastructure_Copy, true);
            yield return new ActionDisplayFieldViewModel(null, person.PhoneNumber, fieldViewModel)
            {
              IsIndented = true
            };
          }
        }
      }
      if (unit.Capabilities != null)
        yield return CreateQuantityField(unit.Capabilities, capability => capability.CapabilityKey, capability => capability.Capability.ToDisplayString(), capability => capability.Quantity, Resources.Cad_UnitCapability);
      if (unit.Equipment != null)
        yield return CreateQuantityField(unit.Equipment, equipment => equipment.Key, equipment => equipment.EquipmentAlias, _ => 1, Resources.Cad_UnitEquipment);
      yield return new DisplayFieldViewModel(Resources.Cad_Vehicle, unit.Vehicle, false);
      yield return new DisplayFieldWithTime(Resources.Cad_Status, unit.Status.ToDisplayString(), unit.WhenStatusDeclared, false);
      // An indented row with an empty label that shows the latest comment and its time under the
      // status.
      yield return new DisplayFieldWithTime(string.Empty, unit.LastUnitComment, unit.WhenLastCommentSubmitted, true);
    }
  }

  /// <summary>
  /// Items are grouped by key into one multi-line value. Inputs A(key k1, qty 2), B(k1, 1) and
  /// C(k2, 1) give "A (3)\nC". The display text of the first item seen for a key is the one shown.
  /// </summary>
  private static DisplayFieldViewModel CreateQuantityField<T>(IEnumerable<T> unitCapabilities, Func<T, string> keyExtractor, Func<T, string> valueExtractor, Func<T, int> quantityExtractor, string label)
  {
    Dictionary<string, QuantityDisplayField> capabilityMap = new Dictionary<string, QuantityDisplayField>();
    unitCapabilities.ForEach(capability =>
    {
      if (capabilityMap.TryGetValue(keyExtractor(capability), out QuantityDisplayField existingField))
      {
        existingField.IncrementQuantity(quantityExtractor(capability));
      }
      else
      {
        QuantityDisplayField quantityDisplayField = new QuantityDisplayField(valueExtractor(capability));
        quantityDisplayField.IncrementQuantity(quantityExtractor(capability));
        capabilityMap.Add(keyExtractor(capability), quantityDisplayField);
      }
    });
    // When there are no items, the field's value is null rather than an empty string.
    string value = null;
    if (capabilityMap.Values.Count > 0)
      value = string.Join('\n', capabilityMap.Values.Select(fvm => fvm.ToDisplayString()));
    return new DisplayFieldViewModel(label, value, false);
  }

  private static string GetPersonnelName(ICadUnitPersonnel person)
  {
    // The alias is used only when both the first and second names are null or empty. Otherwise the
    // non-empty names are joined with a space.
    return string.IsNullOrEmpty(person.FirstName) && string.IsNullOrEmpty(person.SecondName) ? person.Alias : TextUtil.ConcatenateWithSeparator(" ", person.FirstName, person.SecondName);
  }

  /// <inheritdoc />
  public void Destroy()
  {
    // Detaches the handler added in the constructor. A null unit was never subscribed.
    if (_unit is not null)
      _unit.ContentsChanged -= UnitOnContentsChanged;
  }

  /// <summary>
  /// Accumulates a running total for one grouping key in CreateQuantityField. The total starts at 0
  /// and each item adds its quantity.
  /// </summary>
  private sealed class QuantityDisplayField
  {
    private readonly string _displayValue;
    private int _quantity;

    public QuantityDisplayField(string displayValue)
    {
      _displayValue = displayValue;
      _quantity = 0;
    }

    public void IncrementQuantity(int quantity)
    {
      _quantity += quantity;
    }

    public string ToDisplayString()
    {
      // A count suffix is added only for totals above 1. A total of 1, 0 or a negative number
      // shows the bare text.
      string quantitySuffix = _quantity > 1 ? $" ({_quantity})" : string.Empty;
      return _displayValue + quantitySuffix;
    }
  }
}

/// <summary>
/// Builds upon DisplayFieldViewModel to add date and time information to the view model
/// </summary>
public class DisplayFieldWithTime : DisplayFieldViewModel
{
  /// <summary>
  /// The time the status or comment was set. It may be null when no time is known.
  /// </summary>
  private DateTimeOffset? _dateTime;

  /// <summary>
  /// Creates the view model.
  /// </summary>
  /// <param name="label">The field label.</param>
  /// <param name="status">The status of the unit or incident</param>
  /// <param name="dateTime">The time and date that the <paramref name="status"/> was set or null</param>
  /// <param name="isIndented">Used to set indenting on this field</param>
  public DisplayFieldWithTime(string label, string status, DateTimeOffset? dateTime, bool isIndented = false) : base(label, status, isIndented)
  {
    _dateTime = dateTime;
  }

  /// <summary>
  /// Gets or sets the time and date of the Status.
  /// </summary>
  public DateTimeOffset? DateTime
  {
    get => _dateTime;
    set => SetProperty(ref _dateTime, value);
  }
}
