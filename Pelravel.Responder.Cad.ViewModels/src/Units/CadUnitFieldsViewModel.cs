/*
 * Builds display-field panels describing a CAD unit and, optionally, its assigned incident, and
 * rebuilds them whenever the unit reports a change. The constructor subscribes to the unit's
 * ContentsChanged event and builds the fields once straight away. Each later change goes through
 * Refresh, which queues RefreshFields on the dispatch service; RefreshFields then replaces Fields
 * as a whole and re-evaluates the navigate command. Capabilities and equipment from the unit and
 * from each crew member are merged and counted per key, so repeated items show once with a total.
 * Destroy removes the event subscription and is meant to end the view model's use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Fields;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.ViewModels.Units
{
    /// <summary>
    /// View model for displaying extended unit information at the top of the unit fields content.
    /// </summary>
    public class CadUnitFieldsViewModel : ViewModelBase, IDestructible
    {
        /// <summary>
        /// May be null; every direct member access is guarded, and field creation is skipped
        /// entirely when it is null.
        /// </summary>
        private readonly ICadUnit _unit;
        private readonly IUiContext _uiContext;
        /// <summary>
        /// When true the panel gets two headed sections, incident then unit; when false a single
        /// section without a header.
        /// </summary>
        private readonly bool _showIncidentFields;

        private IEnumerable<DisplayFieldCollection> _fields;
        private bool                                _isBusy;

        private ActionCommand? _navigateIncidentCommand;

        public CadUnitFieldsViewModel(ICadUnit unit, IUiContext uiContext, bool showIncidentFields)
        {
            _uiContext           = uiContext;
            _showIncidentFields = showIncidentFields;

            _unit = unit;
            if (_unit != null)
            {
                _unit.ContentsChanged += UnitOnContentsChanged;
            }
            
            // Runs inline on the constructing thread rather than through the dispatcher, so Fields
            // is already populated when the constructor returns.
            RefreshFields();
        }

        /// <summary>
        /// Created on first access; its CanExecute state is only re-queried when RefreshFields
        /// raises CanExecuteChanged.
        /// </summary>
        public ActionCommand NavigateIncidentCommand => _navigateIncidentCommand ??= new ActionCommand(NavigateIncident, CanNavigateIncident);
        private bool CanNavigateIncident() => _unit?.AssignedIncidents.AssignedIncident?.Incident != null;
        /// <summary>
        /// The incident is read again here instead of trusting the last CanExecute result, because
        /// the assignment may have changed since the last refresh.
        /// </summary>
        private async void NavigateIncident()
        {
            // closing all tabDetails because the user clicked this, and it's entirely possible to lose track of an open purple tabDetail
            _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseAll());

            var incident = _unit?.AssignedIncidents.AssignedIncident?.Incident;
            if (incident != null)
            {
                await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(incident);
            }
        }

        /// <summary>
        /// Fields grouped into a collection for displaying in a panel.
        /// </summary>
        public IEnumerable<DisplayFieldCollection> Fields
        {
            get => _fields;
            private set => SetProperty(ref _fields, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        private void UnitOnContentsChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        public void Refresh()
        {
            // Queues the rebuild on the dispatch service and returns without waiting, so Fields
            // changes only when the queued call runs.
            _uiContext.DispatchService.InvokeAsync(RefreshFields);
        }

        private void RefreshFields()
        {
            // False both for a null unit and for a unit whose details are not loaded yet; either
            // way IsBusy turns on and Fields becomes an empty list.
            var createFields = _unit?.DetailsAvailable == true;
            IsBusy = !createFields;

            var sections = new List<DisplayFieldCollection>();

            if (createFields)
            {
                if (_showIncidentFields)
                {
                    // A null assigned incident makes CreateIncidentFields yield nothing, so the
                    // incident section still appears with its header but has no fields.
                    var dfcIncidentDetails = new DisplayFieldCollection(Properties.Resources.Cad_UnitAssignmentHeaderInfo, CreateIncidentFields(_unit.AssignedIncidents?.AssignedIncident?.Incident), false);
                    var dfcUnitDetails     = new DisplayFieldCollection(Properties.Resources.Cad_UnitHeaderInfo, CreateUnitFields(_unit), false);
                    sections.Add(dfcIncidentDetails);
                    sections.Add(dfcUnitDetails);
                }
                else
                {
                    var dfcUnitDetails = new DisplayFieldCollection(CreateUnitFields(_unit), false);
                    sections.Add(dfcUnitDetails);
                }
            }

            // A new list is assigned on every refresh rather than the old one being modified.
            Fields = sections;
            // Reading the property here also creates the command on the first refresh, so the
            // button state follows every rebuild.
            NavigateIncidentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Written as an iterator, so no field is built until the sequence is enumerated; a null
        /// incident yields an empty sequence.
        /// </summary>
        private IEnumerable<DisplayFieldViewModel> CreateIncidentFields(ICadIncident incident)
        {
            if (incident != null)
            {
                yield return new DisplayFieldViewModel<ICadIncidentLocationAddress>(Properties.Resources.Cad_UnitIncidentAddress, incident.Location?.Address, DisplayFieldConverters.ConvertAddress);
                yield return new DisplayFieldViewModel<Code>(Properties.Resources.Cad_UnitIncidentNature, incident.Nature?.Nature, DisplayFieldConverters.ConvertCode);
                yield return new DisplayFieldViewModel(Properties.Resources.Cad_UnitIncidentPriority, incident.Priority.Value);
            }
        }

        private IEnumerable<DisplayFieldViewModel> CreateUnitFields(ICadUnit unit)
        {
            if (unit != null)
            {
                yield return new DisplayFieldViewModel(Properties.Resources.Cad_CallSign, unit.CallSign);
                yield return new UnitStatusDisplayField(Properties.Resources.Cad_Status, unit.Status.ToDisplayString(), unit.WhenStatusDeclared);
                yield return new DisplayFieldViewModel(Properties.Resources.Cad_UnitDescription, unit.Description);

                // Collects the unit's own capabilities plus those of every crew member; when
                // Personnel is null only the unit's own list is used.
                var cadUnitCapabilities = new List<ICadUnitCapability>();
                cadUnitCapabilities.AddRange(unit.Capabilities);
                unit.Personnel?.Select(personnel => personnel.Capabilities)
                               .ForEach(x => cadUnitCapabilities.AddRange(x));

                yield return CreateQuantityField(cadUnitCapabilities,
                                                 capability => capability.CapabilityKey,
                                                 capability => capability.Capability.ToDisplayString(),
                                                 capability => capability.Quantity,
                                                 Properties.Resources.Cad_UnitCapability);

                var unitEquipment = new List<ICadUnitEquipment>();
                unitEquipment.AddRange(unit.Equipment);
                
                unit.Personnel?.Select(personnel => personnel.Equipment)
                   .ForEach(x => unitEquipment.AddRange(x));

                // Each equipment item counts as one, so two items sharing a Key become a single
                // line such as "alias (2)", using the alias of the first item seen.
                yield return CreateQuantityField(unitEquipment,
                                                 equipment => equipment.Key,
                                                 equipment => equipment.EquipmentAlias, 
                                                 _ => 1,
                                                 Properties.Resources.Cad_UnitEquipment);

                yield return CreatePersonnelField(unit.Personnel);
            }
        }

        /// <summary>
        /// Lists one person per line, using Alias only when both names are empty; otherwise the two
        /// names are joined with a space even if one is empty. Null personnel gives a field with
        /// null text.
        /// </summary>
        private DisplayFieldViewModel CreatePersonnelField(IReadOnlyCollection<ICadUnitPersonnel> unitPersonnel)
        {
            static string ToDisplayValue(ICadUnitPersonnel person)
            {
                if (string.IsNullOrEmpty(person.FirstName) && string.IsNullOrEmpty(person.SecondName))
                { 
                    return person.Alias;
                }
                else
                { 
                    return string.Join(" ", person.FirstName, person.SecondName);
                }
            }

            string displayText = null;
            if (unitPersonnel != null)
            {
                displayText = string.Join('\n', unitPersonnel.Select(ToDisplayValue));
            }
            return new DisplayFieldViewModel(Properties.Resources.Cad_UnitPersonnel, displayText);
        }

        /// <summary>
        /// Groups items by key, keeping the display text of the first item with each key and
        /// summing quantities. For example A with quantity 1, A with quantity 2 and B with quantity
        /// 1 give the lines "A (3)" and "B". Empty input gives null text rather than an empty
        /// string.
        /// </summary>
        private DisplayFieldViewModel CreateQuantityField<T>(IEnumerable<T> unitCapabilities, Func<T, string> keyExtractor, Func<T, string> valueExtractor, Func<T, int> quantityExtractor, string label)
        {
            var capabilityMap = new Dictionary<string, QuantityDisplayField>();
            unitCapabilities.ForEach(capability =>
            {
                if (capabilityMap.TryGetValue(keyExtractor(capability), out var displayField))
                {
                    displayField.IncrementQuantity(quantityExtractor(capability));
                }
                else
                {
                    var fvm = new QuantityDisplayField(valueExtractor(capability));
                    fvm.IncrementQuantity(quantityExtractor(capability));
                    capabilityMap.Add(keyExtractor(capability), fvm);
                }
            });

            string displayText = null;
            if (capabilityMap.Values.Count > 0)
            {
                displayText = string.Join('\n', capabilityMap.Values.Select(fvm => fvm.ToDisplayString()));
            }
            return new DisplayFieldViewModel(label, displayText);
        }

        /// <summary>
        /// Running total for one grouped key; starts at zero and grows only through
        /// IncrementQuantity.
        /// </summary>
        private class QuantityDisplayField
        {
            private readonly string _displayValue;
            private          int    _quantity;

            public QuantityDisplayField(string displayValue)
            {
                _displayValue = displayValue;
                _quantity     = 0;
            }

            public void IncrementQuantity(int quantity)
            {
                _quantity += quantity;
            }

            public string ToDisplayString()
            {
                // A total of 1 or less shows the bare value; 3 for "Radio" shows "Radio (3)".
                var quantityString = _quantity > 1 ? $" ({_quantity})" : string.Empty;
                return _displayValue + quantityString;
            }
        }

        /// <summary>
        /// Without this the unit's event keeps a reference to this view model and keeps triggering
        /// refreshes after it is no longer shown.
        /// </summary>
        public void Destroy()
        {
            if (_unit != null)
            {
                _unit.ContentsChanged -= UnitOnContentsChanged;
            }
        }
    }

    /// <summary>
    /// Display Field derived class to house unit status declare time, for use in CAD.
    /// </summary>
    public class UnitStatusDisplayField : DisplayFieldViewModel
    {
        /// <summary>
        /// Held apart from the base value so the status text and the time it was declared can be
        /// bound separately.
        /// </summary>
        private DateTimeOffset? _whenDeclared;

        /// <summary>
        /// The status string becomes the field's displayed value; the declare time can be replaced
        /// later through WhenDeclared, which raises change notification.
        /// </summary>
        public UnitStatusDisplayField(string label, string status, DateTimeOffset? whenDeclared)
            : base(label, status)
        {
            _whenDeclared = whenDeclared;
        }

        /// <summary>
        /// Time that unit current status was declared.
        /// </summary>
        public DateTimeOffset? WhenDeclared
        {
            get => _whenDeclared;
            set => SetProperty(ref _whenDeclared, value);
        }
    }
}
