/*
 * Builds the edit menu for one incident: update details, update address, add vehicle and add
 * person. Each entry is an EditIncidentMenuItem bound to the incident transaction it starts, so it
 * is disabled while that edit is pending. Choosing an entry opens the matching dialog through the
 * UI context. Initialize must supply the incident before Options is read, because every entry is
 * built from its transactions.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Extensions;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class EditIncidentOptionsViewModel
    : BaseViewModel
        , IParameterizedViewModel<ICadIncident>
        , IDestructible
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly IUiContext _uiContext;
    private readonly ICadFormFactory _editingService;

    /// <summary>
    /// Each entry is built on first use and cached, so reading Options again returns the same
    /// instances and adds no further event subscriptions.
    /// </summary>
    private EditIncidentMenuItem? _editIncidentMenuItem;
    private EditIncidentMenuItem? _editAddressMenuItem;
    private EditIncidentMenuItem? _addVehicleMenuItem;
    private EditIncidentMenuItem? _addPersonMenuItem;

    private ICadIncident _incident = null!;

    public EditIncidentOptionsViewModel(ILoggerFactory loggerFactory, IUiContext uiContext, ICadFormFactory editingService)
    {
        _loggerFactory = loggerFactory;

        _uiContext = uiContext;
        _editingService = editingService;
    }

    public void Initialize(ICadIncident model)
    {
        _incident = model;
    }

    /// <summary>
    /// Yields entries lazily in a fixed order: details, address, vehicle, person. Each enumeration
    /// goes through the caching creators.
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
        // The details entry watches UpdateDetailsTransaction, so it is disabled while a details
        // update is still running.
        return _editIncidentMenuItem ??= new EditIncidentMenuItem(_loggerFactory.CreateLogger<EditIncidentMenuItem>(), _uiContext, _incident.Transactions.UpdateDetailsTransaction, Properties.Resources.Cad_UpdateIncidentDetails, EditIncidentDetails);
    }

    public void EditIncidentDetails()
    {
        _uiContext.ShowEditIncidentDialog(_incident);
    }

    private EditIncidentMenuItem CreateEditAddressMenuItem()
    {
        return _editAddressMenuItem ??= new EditIncidentMenuItem(_loggerFactory.CreateLogger<EditIncidentMenuItem>(), _uiContext, _incident.Transactions.UpdateAddressTransaction, Properties.Resources.Cad_UpdateIncidentAddress, EditIncidentAddress);
    }

    public void EditIncidentAddress()
    {
        // Unlike the other dialogs, the address dialog also receives the form factory.
        _uiContext.ShowEditAddressDialog(_editingService, _incident);
    }

    private EditIncidentMenuItem CreateAddVehicleMenuItem()
    {
        return _addVehicleMenuItem ??= new EditIncidentMenuItem(_loggerFactory.CreateLogger<EditIncidentMenuItem>(), _uiContext, _incident.Transactions.AddVehicleTransaction, Properties.Resources.Cad_AddVehicle, AddVehicle);
    }

    public void AddVehicle()
    {
        _uiContext.ShowEditVehicleDialog(_incident);
    }

    private EditIncidentMenuItem CreateAddPersonMenuItem()
    {
        return _addPersonMenuItem ??= new EditIncidentMenuItem(_loggerFactory.CreateLogger<EditIncidentMenuItem>(), _uiContext, _incident.Transactions.AddPersonTransaction, Properties.Resources.Cad_AddPerson, AddPerson);
    }

    public void AddPerson()
    {
        _uiContext.ShowEditPersonDialog(_incident);
    }

    public void Destroy()
    {
        // Enumerating Options goes through the caching creators, so Destroy reaches the same
        // entries the menu showed. Each entry's Destroy unhooks it from its transaction.
        Options?.ForEach(x => x.Destroy());
    }
}
