/*
 * Base for the incident detail panels: holds the current incident, listens for its contents
 * changes, and derives a Loading, Empty or Populated state from IsLoading and Count. Initialize
 * switches incidents in a fixed order: detach the old one, store the new one and subscribe to it,
 * then run the initialised hook and then the changed hook. Contents changes go through the UI
 * dispatcher and run the changed hook again, which recomputes IsLoading and State.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Base
{
    public abstract class CadIncidentBaseChild : BaseLoggingViewModel, IParameterizedViewModel<ICadIncident>, IDestructible
    {
        private bool _isLoading;
        private ChildState _state;
        protected ICadIncident? _incident;
        protected IUiContext Context => _uiContext;
        protected ILogger Logger => _logger;

        protected CadIncidentBaseChild(ILogger<CadIncidentBaseChild> logger,
            IUiContext context, string title) : base(logger, context)
        {
            Title = title;
            // Panels start in the loading state until an incident reports its data as available.
            _isLoading = true;
        }

        public abstract string? NoContentText { get; }
        public abstract bool HasCount { get; }

        public virtual System.Collections.Generic.IEnumerable<Infrastructure.ViewModels.Menu.MenuItemViewModel>? Commands => null;

        public string? Title { get; }

        public virtual bool ShowEmptyState => true;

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

        /// <summary>
        /// Passing the incident already held does nothing, so the hooks run once for each distinct
        /// incident.
        /// </summary>
        public void Initialize(ICadIncident? cadIncident)
        {
            if (!Equals(_incident, cadIncident))
            {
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

        /// <summary>
        /// Leaves _incident set, so OnCadIncidentDestroyed overrides can still reach the outgoing
        /// incident; Initialize overwrites it afterwards.
        /// </summary>
        protected void DestroyIncident()
        {
            if (_incident != null)
            {
                _incident.ContentsChanged -= CadIncidentOnContentsChanged;
                OnCadIncidentDestroyed();
            }
        }

        protected virtual void OnCadIncidentInitialized(ICadIncident? cadIncident)
        {
            UpdateIsLoading(cadIncident);
            UpdateState();
        }

        protected virtual void OnCadIncidentChanged(ICadIncident? cadIncident)
        {
            UpdateIsLoading(cadIncident);
            UpdateState();
        }

        private void CadIncidentOnContentsChanged(object? sender, EventArgs e)
        {
            DispatchOnUi(() => { OnCadIncidentChanged(_incident); });
        }

        /// <summary>
        /// Loading takes precedence over the count, and a negative Count would leave State
        /// unchanged. Title and Count changes are raised on every call.
        /// </summary>
        protected virtual void UpdateState()
        {
            if (IsLoading)
            {
                State = ChildState.Loading;
            }
            else if (Count == 0)
            {
                State = ChildState.Empty;
            }
            else if (Count > 0)
            {
                State = ChildState.Populated;
            }

            RaisePropertyChanges();
        }

        protected void RaisePropertyChanges()
        {
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(Count));
        }

        protected virtual void OnCadIncidentDestroyed()
        {
            
        }

        protected void DispatchOnUi(Action action)
        {
            Context.DispatchService.InvokeAsync(action);
        }

        public virtual void Destroy()
        {
            DestroyIncident();
        }

        protected virtual void UpdateIsLoading(ICadIncident? cadIncident)
        {
            // Loading lasts until the held incident reports DetailsAvailable, and no incident
            // counts as loading; the method reads the held incident, not its argument.
            IsLoading = !(_incident?.DetailsAvailable ?? false);
        }
    }
}
