/*
 * Holds the detail child view models of one incident and builds them only while at least one
 * subscriber exists. Initialize swaps the incident and destroys the existing children; it rebuilds
 * them only if someone is subscribed. The first Subscribe builds the children and the last
 * UnSubscribe destroys them. Destroy takes effect only when no subscribers remain, and after it
 * Subscribe is ignored. ShowDialog selects a child, navigates to the expanded incident view and
 * opens the details dialog.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Cad.Services;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Cad.ViewModels.Involvements;
using Pelravel.Responder.Cad.ViewModels.Messages;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.PreviousIncidents;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadIncidentDetailsViewModel : ViewModelBase, IParameterizedViewModel<ICadIncident>, IDestructible
    {
        #region Fields
        protected readonly IUiContext UiContext;

        /// <summary>
        /// May be null; DestroyAll and the children tolerate that through null-conditional calls.
        /// </summary>
        protected ICadIncident Incident;
        private ActionCommand<CadIncidentItemsBaseChild> _showDialogCommand;
        private ActionCommand _navigateDetailsCommand;
        private CadIncidentItemsBaseChild _selected;

        /// <summary>
        /// Distinct subscriber objects. Going from 0 to 1 builds the children, and going from 1 to
        /// 0 destroys them.
        /// </summary>
        private readonly List<object> _subscribers;
        /// <summary>
        /// Set once by Destroy and never reset, so later Subscribe calls are ignored.
        /// </summary>
        private bool _isDestroyed;

        private CadEditingProgressViewModel _editingProgressViewModel;
        private CadIncidentAddressViewModel _address;

        private CadInvolvementsVehiclesViewModel _involvementsVehicles;
        private CadInvolvementsPeopleViewModel _involvementsPeople;
        private CadIncidentAssignedUnitsViewModel _assignedUnits;
        private CadHazardsViewModel _hazards;
        private CadPreviousIncidentsViewModel _previousIncidents;
        #endregion

        #region Constructor
        public CadIncidentDetailsViewModel(IUiContext uiContext)
        {
            UiContext = uiContext;
            _subscribers = new List<object>();
        }
        #endregion

        #region Properties
            public CadHazardsViewModel Hazards
            {
                get { return _hazards; }
                private set { SetProperty(ref _hazards, value); }
            }

            public CadPreviousIncidentsViewModel PreviousIncidents
            {
                get { return _previousIncidents; }
                private set { SetProperty(ref _previousIncidents, value); }
            }

            public CadIncidentAssignedUnitsViewModel AssignedUnits
            {
                get { return _assignedUnits; }
                private set { SetProperty(ref _assignedUnits, value); }
            }

            public CadInvolvementsPeopleViewModel InvolvementsPeople
            {
                get { return _involvementsPeople; }
                private set { SetProperty(ref _involvementsPeople, value); }
            }

            public CadInvolvementsVehiclesViewModel InvolvementsVehicles
            {
                get { return _involvementsVehicles; }
                private set { SetProperty(ref _involvementsVehicles, value); }
            }

            public CadIncidentAddressViewModel Address
            {
                get { return _address; }
                private set { SetProperty(ref _address, value); }
            }

            public CadEditingProgressViewModel EditingProgressViewModel
            {
                get { return _editingProgressViewModel; }
                private set { SetProperty(ref _editingProgressViewModel, value); }
            }

            /// <summary>
            /// Yields five children in a fixed order, leaving out Address and
            /// EditingProgressViewModel. The entries are null while nothing is built.
            /// </summary>
            public virtual IEnumerable<CadIncidentItemsBaseChild> Summary
            {
                get
                {
                    yield return Hazards;
                    yield return PreviousIncidents;
                    yield return AssignedUnits;
                    yield return InvolvementsPeople;
                    yield return InvolvementsVehicles;
                }
            }

            public CadIncidentItemsBaseChild Selected
            {
                get { return _selected; }
                set
                {
                    // OnSelectedChanged runs only on a real change, so reselecting the same child
                    // does not select its default again.
                    if (SetProperty(ref _selected, value))
                    {
                        OnSelectedChanged();
                    }
                }
            }

            public ActionCommand<CadIncidentItemsBaseChild> ShowDialogCommand
            {
                get
                {
                    return _showDialogCommand ??
                           (_showDialogCommand = new ActionCommand<CadIncidentItemsBaseChild>(ShowDialog));
                }
            }

            public ActionCommand NavigateDetailsCommand
            {
                get
                {
                    return _navigateDetailsCommand ??
                           (_navigateDetailsCommand = new ActionCommand(NavigateDetails));
                }
            }
        #endregion

        #region Methods
        public void Initialize(ICadIncident incident)
        {
            // Passing the current incident again does nothing, so the children are not rebuilt.
            if (!Equals(Incident, incident))
            {
                // Runs before Incident is replaced, so the old incident is the one unsubscribed
                // from.
                DestroyAll();

                Incident = incident;

                // With no subscribers the children stay null until the first Subscribe builds
                // them.
                if (_subscribers.Count > 0)
                {
                    InitializeAll();
                }
            }
        }

        protected virtual void InitializeAll()
        {
            // DestroyAll undoes this by calling Unsubscribe on the incident.
            Incident.Subscribe(this);

            // Each child is created by the parameterized factory with the same incident.
            Hazards =
                UiContext.ParameterizedViewModelFactory.CreateViewModel<CadHazardsViewModel, ICadIncident>(Incident);

            AssignedUnits = UiContext.ParameterizedViewModelFactory
                                       .CreateViewModel<CadIncidentAssignedUnitsViewModel, ICadIncident>(Incident);

            InvolvementsPeople =
                UiContext.ParameterizedViewModelFactory
                         .CreateViewModel<CadInvolvementsPeopleViewModel, ICadIncident>(Incident);

            InvolvementsVehicles =
                UiContext.ParameterizedViewModelFactory
                         .CreateViewModel<CadInvolvementsVehiclesViewModel, ICadIncident>(Incident);

            Address =
                UiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentAddressViewModel, ICadIncident>(
                    Incident);

            EditingProgressViewModel =
                UiContext.ParameterizedViewModelFactory.CreateViewModel<CadEditingProgressViewModel, ICadIncident>(
                    Incident);

            PreviousIncidents = UiContext.ParameterizedViewModelFactory
                                          .CreateViewModel<CadPreviousIncidentsViewModel, ICadIncident>(Incident);
        }

        /// <summary>
        /// Called to destroy all child items and null the child references
        /// </summary>
        private void DestroyAll()
        {
            ((ICadSubscribable)Incident)?.Unsubscribe(this);

            // Each child is destroyed and then nulled. A second DestroyAll therefore finds nothing
            // to destroy, and Summary yields nulls.
            Hazards?.Destroy();
            Hazards = null;

            PreviousIncidents?.Destroy();
            PreviousIncidents = null;

            AssignedUnits?.Destroy();
            AssignedUnits = null;

            InvolvementsPeople?.Destroy();
            InvolvementsPeople = null;

            InvolvementsVehicles?.Destroy();
            InvolvementsVehicles = null;

            Address?.Destroy();
            Address = null;

            EditingProgressViewModel?.Destroy();
            EditingProgressViewModel = null;
        }

        private void OnSelectedChanged()
        {
            var selected = Selected;

            if (selected != null)
            {
                // A default is chosen only when the child has no selection yet.
                if (selected.SelectedItem == null)
                {
                    Selected.SelectDefault();
                }
            }
        }

        public void NavigateDetails()
        {
            UiContext.NavigationService.NavigateIncidentExpandedViewAsync(Incident, this);
        }

        public void ShowDialog(DetailType detailType, string itemId)
        {
            // Unlisted detail types fall back to Hazards, so the dialog always gets a child while
            // Hazards exists.
            CadIncidentItemsBaseChild themViewModel = GetChild(detailType);
            ShowDialog(themViewModel);

            // The item is selected after the navigation and dialog calls start. A null child is
            // skipped.
            themViewModel?.SelectItemById(itemId);
        }

        public void ShowDialog(CadIncidentItemsBaseChild selectedItem)
        {
            // Selected is set first, so OnSelectedChanged picks a default before the item-specific
            // selection in the other overload replaces it.
            Selected = selectedItem;

            NavigateDetails();

            UiContext.DialogPopupService.ShowIncidentDetailsDialogAsync(this);
        }

        private CadIncidentItemsBaseChild GetChild(DetailType detailType)
        {
            switch (detailType)
            {
                case DetailType.Hazard:
                    return Hazards;

                case DetailType.Unit:
                    return AssignedUnits;

                case DetailType.Person:
                    return InvolvementsPeople;

                case DetailType.Vehicle:
                    return InvolvementsVehicles;

                default:
                    return Hazards;
            }
        }

        public void Subscribe(object subscriber)
        {
            // Duplicates are ignored, and so is any subscriber that arrives after Destroy.
            if (!_isDestroyed && !_subscribers.Contains(subscriber))
            {
                _subscribers.Add(subscriber);

                // Only the first subscriber triggers the build.
                if (_subscribers.Count == 1)
                {
                    InitializeAll();
                }
            }
        }

        public void UnSubscribe(object subscriber)
        {
            // Removing an unknown subscriber returns false, so the children are not destroyed.
            if (_subscribers.Remove(subscriber) && _subscribers.Count == 0)
            {
                DestroyAll();
            }
        }

        public void Destroy()
        {
            // While any subscriber remains, Destroy does nothing and the instance can still be
            // used.
            if (!_isDestroyed && _subscribers.Count == 0)
            {
                _isDestroyed = true;

                _subscribers.Clear();
                DestroyAll();
            }
        }
        #endregion
    }
}
