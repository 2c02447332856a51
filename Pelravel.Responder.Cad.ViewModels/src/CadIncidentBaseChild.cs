/*
 * Base for the incident screen's sections, each of which follows one incident at a time.
 * Initialize swaps incidents: it tears down the previous one, subscribes to ContentsChanged, then
 * calls OnCadIncidentInitialized followed by OnCadIncidentChanged. Later content changes re-run
 * OnCadIncidentChanged through the UI dispatch service. Both hooks recompute IsLoading first and
 * then State, which derives from IsLoading and Count. Destroy releases the current incident
 * through the same teardown path.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Cad.ViewModels
{
    public abstract class CadIncidentBaseChild : ViewModelBase, IParameterizedViewModel<ICadIncident>, IDestructible
    {
        protected ICadIncident _incident;
        private bool _isLoading;
        private ChildState _state;

        public enum ChildState { Loading, Empty, Populated }

        protected CadIncidentBaseChild(ILogger logger, IUiContext context, string title)
        {
            Logger = logger;
            Context = context;
            Title = title;
            // Starts as loading until the first UpdateIsLoading runs.
            _isLoading = true;
        }

        protected IUiContext Context { get; }
        protected ILogger Logger { get; }

        public virtual IEnumerable<MenuItemViewModel> Commands => null;
        public string Title { get; }
        public abstract string NoContentText { get; }

        public virtual int Count => 0;
        public abstract bool HasCount { get; }

        public bool IsLoading
        {
            get => _isLoading;
            protected set => SetProperty(ref _isLoading, value);
        }
        public ChildState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        public void Initialize(ICadIncident cadIncident)
        {
            // Initialising again with an equal incident does nothing, so subscriptions are not
            // duplicated.
            if (!Equals(_incident, cadIncident))
            {
                // Teardown runs while _incident still holds the old incident, which lets overrides
                // unsubscribe from it.
                DestroyIncident();
                _incident = cadIncident;
                if (_incident != null)
                {
                    _incident.ContentsChanged += CadIncidentOnContentsChanged;
                }
                OnCadIncidentInitialized(cadIncident);
                OnCadIncidentChanged(cadIncident);
            }
        }

        protected void DestroyIncident()
        {
            if (_incident != null)
            {
                _incident.ContentsChanged -= CadIncidentOnContentsChanged;
                OnCadIncidentDestroyed();
                _incident = null;
            }
        }

        private void CadIncidentOnContentsChanged(object sender, EventArgs e)
        {
            // Reads _incident when the event fires and runs the hook through the dispatch service.
            DispatchOnUi(() => OnCadIncidentChanged(_incident));
        }

        protected virtual void OnCadIncidentInitialized(ICadIncident cadIncident)
        {
            UpdateIsLoading(cadIncident);
            UpdateState();
        }

        protected virtual void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            UpdateIsLoading(cadIncident);
            UpdateState();
        }

        /// <summary>
        /// IsLoading false with Count 3 gives Populated, and Count 0 gives Empty. A negative Count
        /// leaves State as it was.
        /// </summary>
        protected virtual void UpdateState()
        {
            if (IsLoading)
            {
                State = ChildState.Loading;
            }
            else if(Count == 0)
            {
                State = ChildState.Empty;
            }
            else if (Count > 0)
            {
                State = ChildState.Populated;
            }
            RaisePropertyChanges();
        }

        private void RaisePropertyChanges()
        {
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(Count));
        }

        protected virtual void OnCadIncidentDestroyed()
        {
        }

        protected void DispatchOnUi(Action action)
        {
            // The returned task is not awaited.
            Context.DispatchService.InvokeAsync(action);
        }

        public virtual void Destroy()
        {
            DestroyIncident();
        }

        protected virtual void UpdateIsLoading(ICadIncident cadIncident)
        {
            // No incident, or details not yet available, both count as loading.
            IsLoading = !(_incident?.DetailsAvailable ?? false);
        }
    }
}
