/*
 * Supplies the edit options for one incident: update details, update address, add vehicle and add
 * person. Each option is a menu item tied to one of the incident's pending transactions and to an
 * action that opens the matching dialog through the UI context. Initialize must be called before
 * Options is read, because building the items reads _incident.Transactions. The items are cached,
 * so every enumeration returns the same four instances. Content changes on the incident re-raise
 * IsAvailable on the UI dispatcher. Destroy undoes the subscription and destroys the items.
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

namespace Pelravel.Responder.Cad.ViewModels.Editing
{
    public class EditIncidentOptionsViewModel : ViewModelBase, IParameterizedViewModel<ICadIncident>, IDestructible
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUiContext _uiContext;
        private readonly ICadFormFactory _editingService;

        private EditIncidentMenuItem _editIncidentMenuItem;
        private EditIncidentMenuItem _editAddressMenuItem;
        private EditIncidentMenuItem _addVehicleMenuItem;
        private EditIncidentMenuItem _addPersonMenuItem;
        private ICadIncident _incident;

        public EditIncidentOptionsViewModel(ILoggerFactory loggerFactory,
                                            IUiContext uiContext, ICadFormFactory editingService)
        {
            _loggerFactory = loggerFactory;
            _uiContext = uiContext;
            _editingService = editingService;
        }

        /// <summary>
        /// False before Initialize, and false unless the incident's CanEdit is exactly true.
        /// </summary>
        public bool IsAvailable => _incident?.CanEdit is true;

        public void Initialize(ICadIncident model)
        {
            _incident = model;

            // Destroy removes this subscription, so Destroy must be called on the same incident
            // after Initialize.
            _incident.ContentsChanged += OnIncidentContentsChanged;
        }

        /// <summary>
        /// An iterator, so the creators run again on each enumeration, but the ??= fields return
        /// the cached items after the first build.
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
            // The first call builds the item around the update-details transaction, so the item is
            // disabled while that transaction is running.
            return _editIncidentMenuItem ??= new EditIncidentMenuItem(_loggerFactory.CreateLogger<EditIncidentMenuItem>(),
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
            // Same caching pattern, gated by the address transaction.
            return _editAddressMenuItem ??= new EditIncidentMenuItem(_loggerFactory.CreateLogger<EditIncidentMenuItem>(),
                                                                     _uiContext,
                                                                     _incident.Transactions.UpdateAddressTransaction,
                                                                     Resources.Cad_UpdateIncidentAddress,
                                                                     EditIncidentAddress);
        }

        public void EditIncidentAddress()
        {
            // Unlike the other actions, it hands the form factory to the UI context.
            _uiContext.ShowEditAddressDialog(_editingService, _incident);
        }

        private EditIncidentMenuItem CreateAddVehicleMenuItem()
        {
            return _addVehicleMenuItem ??= new EditIncidentMenuItem(_loggerFactory.CreateLogger<EditIncidentMenuItem>(),
                                                                    _uiContext,
                                                                    _incident.Transactions.AddVehicleTransaction,
                                                                    Resources.Cad_AddVehicle,
                                                                    AddVehicle);
        }

        public void AddVehicle()
        {
            // Passes null as the second argument, as AddPerson does.
            _uiContext.ShowEditVehicleDialog(_incident, null);
        }

        private EditIncidentMenuItem CreateAddPersonMenuItem()
        {
            return _addPersonMenuItem ??= new EditIncidentMenuItem(_loggerFactory.CreateLogger<EditIncidentMenuItem>(),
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
            // The property change is raised through the dispatcher rather than on the thread that
            // raised the incident event.
            _uiContext.DispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(IsAvailable)));
        }

        public void Destroy()
        {
            _incident.ContentsChanged -= OnIncidentContentsChanged;

            // Enumerating Options here builds any item that has not been created yet, then
            // destroys all four.
            Options?.ForEach(x => x.Destroy());
        }
    }
}
