/*
 * Provides a shared base for incident-screen sections that follows one incident, recomputes
 * loading and display state when that incident changes, and lets it go on teardown. Initialize
 * replaces the held incident, subscribes to its ContentsChanged event, and runs the initialized
 * hook and then the changed hook. Later content changes re-run the changed hook through the UI
 * dispatch service. Each hook refreshes IsLoading, raises Title and Count notifications, and then
 * derives State.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Microsoft.Extensions.Logging;
using System;

namespace Pelravel.Responder.Cad.ViewModels
{
    public abstract class CadIncidentBaseChild : ViewModelBase, IParameterizedViewModel<ICadIncident>, IDestructible
    {
        protected ICadIncident? _incident;
        /// <summary>
        /// Holds the base caption from the constructor; Title adds the count to it only when
        /// HasCount is true.
        /// </summary>
        private string _title;
        private bool _isLoading;
        private ChildState _state;
        public abstract string NoContentText { get; }

        public enum ChildState
        {
            Loading,
            Empty,
            Populated
        }

        protected CadIncidentBaseChild(ILogger logger, IUiContext context, string title)
        {
            Logger = logger;
            Context = context;
            _title = title;
            // _state starts as Loading, the enum's zero value, which agrees with this initial flag
            // until the first hook runs.
            _isLoading = true;
        }

        protected IUiContext Context { get; }
        protected ILogger Logger { get; }

        public virtual IEnumerable<MenuItemViewModel>? Commands => null;

        /// <summary>
        /// Computed on every read: with HasCount true the resource format receives the base title
        /// as argument 0 and Count as argument 1, so the hooks must raise its change notification
        /// themselves.
        /// </summary>
        public string Title => HasCount ? string.Format(Resources.Cad_OverviewTitleFormat, _title, Count) : _title;
        public abstract bool HasCount { get; }
        public virtual int Count => 0;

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
            // object.Equals handles nulls and uses the incident's own equality, so passing an
            // equal incident again skips resubscribing and both hooks.
            if (!Equals(_incident, cadIncident))
            {
                // Unhooking the previous incident first keeps only one incident's ContentsChanged
                // wired to this instance.
                DestroyIncident();
                _incident = cadIncident;
                _incident.ContentsChanged += CadIncidentOnContentsChanged;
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

        private void CadIncidentOnContentsChanged(object? sender, EventArgs e)
        {
            // The lambda reads _incident when the dispatched action runs, not when the event
            // fired, so it acts on whichever incident is current at that point.
            DispatchOnUi(() => OnCadIncidentChanged(_incident!));
        }

        protected virtual void OnCadIncidentInitialized(ICadIncident cadIncident)
        {
            UpdateIsLoading(cadIncident);
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(Count));
            UpdateState();
        }

        protected virtual void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            UpdateIsLoading(cadIncident);
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(Count));
            UpdateState();
        }

       
        /// <summary>
        /// Example: IsLoading true gives Loading whatever Count is; IsLoading false with Count 0
        /// gives Empty, and with Count 5 gives Populated.
        /// </summary>
        protected virtual void UpdateState()
        {
            if (IsLoading)
                State = ChildState.Loading;
            else if (Count == 0)
                State = ChildState.Empty;
            else if (Count > 0)
                State = ChildState.Populated;
        }

        protected virtual void OnCadIncidentDestroyed()
        {
        }

        protected void DispatchOnUi(Action action)
        {
            // The task from InvokeAsync is discarded, so the caller carries on before the action
            // has run.
            Context.DispatchService.InvokeAsync(action);
        }

        public virtual void Destroy()
        {
            DestroyIncident();
        }

        protected virtual void UpdateIsLoading(ICadIncident cadIncident)
        {
            // Uses the field rather than the parameter; a missing incident or DetailsAvailable not
            // equal to true both mean loading.
            IsLoading = _incident?.DetailsAvailable != true;
        }
    }
}
