/*
 * Builds the edit menu for one incident: four items for details, address, adding a vehicle and
 * adding a person, each pairing an incident transaction with a method that opens the matching
 * dialog. Initialize must run first, because it stores the incident and subscribes to its content
 * changes, and every item factory and IsAvailable read that incident. Items are created lazily and
 * cached in fields, so each one is built at most once. Destroy reverses the subscription and
 * destroys the items.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels.Editing;

public class EditIncidentOptionsViewModel : ViewModelBase, IParameterizedViewModel<ICadIncident>, IDestructible
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly IUiContext _uiContext;
    private readonly ICadFormFactory _editingService;
    /// <summary>
    /// Filled by the ??= in the factory methods on the first enumeration of Options and reused
    /// afterwards.
    /// </summary>
    private EditIncidentMenuItem _editIncidentMenuItem;
    private EditIncidentMenuItem _editAddressMenuItem;
    private EditIncidentMenuItem _addVehicleMenuItem;
    private EditIncidentMenuItem _addPersonMenuItem;
    private ICadIncident _incident;

    public EditIncidentOptionsViewModel(
        ILoggerFactory loggerFactory,
        IUiContext uiContext,
        ICadFormFactory editingService)
    {
        _loggerFactory = loggerFactory;
        _uiContext = uiContext;
        _editingService = editingService;
    }

    /// <summary>
    /// False until Initialize has run; after that it follows the incident's edit permission and is
    /// re-raised by OnIncidentContentsChanged.
    /// </summary>
    public bool IsAvailable => _incident != null && _incident.Permissions.CanEdit;

    public void Initialize(ICadIncident model)
    {
        _incident = model;
        _incident.ContentsChanged += OnIncidentContentsChanged;
    }

    /// <summary>
    /// An iterator, so the four factory calls run on every enumeration; the cached fields keep the
    /// yielded instances the same each time.
    /// </summary>
    public IEnumerable<EditIncidentMenuItem> Options
    {
        get
        {
            yield return CreateEditIncidentDetailsMenuItem();
            yield return CreateEditAddressMenuItem();
            yield return CreateAddVehicleMenuItem();
            yield return CreateAddPersonMenuItem();
        }
    }

    private EditIncidentMenuItem CreateEditIncidentDetailsMenuItem()
    {
        // Reads _incident.Transactions, so enumerating Options before Initialize throws.
        return _editIncidentMenuItem ??= new EditIncidentMenuItem(
            _loggerFactory.CreateLogger<EditIncidentMenuItem>(),
            _uiContext,
            _incident.Transactions.UpdateDetailsTransaction,
            Resources.Cad_UpdateIncidentDetails,
            EditIncidentDetails);
    }

    public void EditIncidentDetails()
    {
        _uiContext.ShowEditIncidentDialog(_incident);
    }

    private EditIncidentMenuItem CreateEditAddressMenuItem()
    {
        return _editAddressMenuItem ??= new EditIncidentMenuItem(
            _loggerFactory.CreateLogger<EditIncidentMenuItem>(),
            _uiContext,
            _incident.Transactions.UpdateAddressTransaction,
            Resources.Cad_UpdateIncidentAddress,
            EditIncidentAddress);
    }

    public void EditIncidentAddress()
    {
        _uiContext.ShowEditAddressDialog(_editingService, _incident);
    }

    private EditIncidentMenuItem CreateAddVehicleMenuItem()
    {
        return _addVehicleMenuItem ??= new EditIncidentMenuItem(
            _loggerFactory.CreateLogger<EditIncidentMenuItem>(),
            _uiContext,
            _incident.Transactions.AddVehicleTransaction,
            Resources.Cad_AddVehicle,
            AddVehicle);
    }

    public void AddVehicle()
    {
        _uiContext.ShowEditVehicleDialog(_incident, null);
    }

    private EditIncidentMenuItem CreateAddPersonMenuItem()
    {
        return _addPersonMenuItem ??= new EditIncidentMenuItem(
            _loggerFactory.CreateLogger<EditIncidentMenuItem>(),
            _uiContext,
            _incident.Transactions.AddPersonTransaction,
            Resources.Cad_AddPerson,
            AddPerson);
    }

    public void AddPerson()
    {
        _uiContext.ShowEditPersonDialog(_incident, null);
    }

    private void OnIncidentContentsChanged(object sender, System.EventArgs e)
    {
        // Posts the notification through the dispatch service so bound views re-read IsAvailable
        // on the UI dispatcher after the incident's contents change.
        _uiContext.DispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(IsAvailable)));
    }

    public void Destroy()
    {
        // Removing the handler stops the incident's event from holding a reference to this view
        // model.
        _incident.ContentsChanged -= OnIncidentContentsChanged;

        // Because the getter always yields all four items, this also builds any item not yet
        // created before destroying it.
        Options?.ForEach(x => x.Destroy());
    }
}
