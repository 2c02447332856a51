/*
 * Presents one previous incident at the same location as bindable properties, plus a list of its
 * dispositions. Initialize stores the model and copies its values directly, while UpdateFromModel
 * schedules the same copy on the UI dispatcher. Every refresh reads from the stored Model and
 * replaces the disposition wrappers wholesale. It also raises the change for the combined nature
 * text by hand.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Dispositions;
using Pelravel.Responder.Infrastructure.Platform;
using Pelravel.Responder.Infrastructure.System;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.PreviousIncidents
{
    public class CadPreviousIncidentViewModel : BaseViewModel, 
        IParameterizedViewModel<ICadIncidentPreviousIncident>,
        IUpdateableModelWrapper<ICadIncidentPreviousIncident>
    {
        /// <summary>
        /// Supplies both the dispatcher used by UpdateFromModel and the factory that builds the
        /// disposition view models.
        /// </summary>
        private readonly IUiContext           _uiContext;
        private string                        _id;
        private DateTimeOffset?               _createdDateTime;
        private string                        _nature;
        private string                        _modifyingCircumstances;
        private bool                          _isDirectHit;

        public CadPreviousIncidentViewModel(IUiContext uiContext)
        {
            _uiContext = uiContext;
            Dispositions = new ObservableCollection<CadIncidentDispositionViewModel>();
        }

        public string Id
        {
            get => _id;
            private set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// Serves as the sort key and the group key in the owning list's collection view.
        /// </summary>
        public bool IsDirectHit
        {
            get => _isDirectHit;
            private set => SetProperty(ref _isDirectHit, value);
        }

        public DateTimeOffset? CreatedDateTime
        {
            get => _createdDateTime;
            private set => SetProperty(ref _createdDateTime, value);
        }

        public string Nature
        {
            get => _nature;
            private set => SetProperty(ref _nature, value);
        }

        public string ModifyingCircumstances
        {
            get => _modifyingCircumstances;
            private set => SetProperty(ref _modifyingCircumstances, value);
        }

        public ObservableCollection<CadIncidentDispositionViewModel> Dispositions { get; }

        /// <summary>
        /// Computed on each read by joining Nature and ModifyingCircumstances with the
        /// vertical-separator resource; because it has no backing field, UpdateValues raises its
        /// change itself.
        /// </summary>
        public string NatureAndModifyingCircumstances => 
            TextUtil.ConcatenateWithSeparator(Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_VerticalSeparator, 
                Nature, 
                ModifyingCircumstances);

        public ICadIncidentPreviousIncident Model { get; private set; }
        
        public void Initialize(ICadIncidentPreviousIncident model)
        {
            Model = model;
            UpdateValues();
        }

        /// <summary>
        /// The refresh runs later on the UI dispatcher and the returned task is discarded, so the
        /// values are not yet updated when this method returns; the values are read from the stored
        /// Model.
        /// </summary>
        public void UpdateFromModel(ICadIncidentPreviousIncident model)
        {
            Model = model;
            _ = _uiContext.DispatchService.InvokeAsync(UpdateValues);
        }

        /// <summary>
        /// Requires Model to be set; when Nature or ModifyingCircumstance is null, the matching
        /// property is left null.
        /// </summary>
        private void UpdateValues()
        {
            Id = Model.Incident.IncidentId;
            IsDirectHit = Model.IsDirectHit;
            CreatedDateTime = Model.Incident.Created;
            Nature = Model.Incident.Nature?.Description;
            ModifyingCircumstances = Model.Incident.Nature?.ModifyingCircumstance?.DisplayString();
            RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));
            // The disposition list is cleared and rebuilt, so every refresh produces new
            // disposition view models instead of updating existing ones.
            Dispositions.Clear();
            Dispositions.AddRange(Model.Dispositions.Select(CreateDispositionViewModel));
            
        }

        private CadIncidentDispositionViewModel CreateDispositionViewModel(ICadIncidentDisposition arg)
        {
            return _uiContext.ParameterizedViewModelFactory
                .CreateViewModel<CadIncidentDispositionViewModel, ICadIncidentDisposition>(arg);
        }
    }
}
