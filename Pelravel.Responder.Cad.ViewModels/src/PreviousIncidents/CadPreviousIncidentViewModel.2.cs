using System;
using System.Collections.ObjectModel;
using System.Linq;
using DynamicData;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.ViewModels.PreviousIncidents
{
    /// <summary>
    /// View model for a previous incident that was assigned to the BookedOn unit.
    /// </summary>
    public class CadPreviousIncidentViewModel : ViewModelBase, IParameterizedViewModel<ICadIncidentPreviousIncident>
    {
        /// <summary>
        /// The user interface context.
        /// </summary>
        private readonly IUiContext _uiContext;
        private string _id;
        private DateTimeOffset? _createdDateTime;
        private string _nature;
        private string _modifyingCircumstances;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CadPreviousIncidentViewModel" /> class.
        /// </summary>
        /// <param name="uiContext">The user interface context.</param>
        public CadPreviousIncidentViewModel(IUiContext uiContext)
        {
            _uiContext = uiContext;
            Dispositions = new ObservableCollection<CadIncidentDispositionViewModel>();
        }

        /// <inheritdoc />
        public string Id 
        { 
            get => _id;
            private set => SetProperty(ref _id, value); 
        }        

        /// <summary>
        /// Gets the created date and time.
        /// </summary>
        public DateTimeOffset? CreatedDateTime 
        { 
            get => _createdDateTime;
            private set => SetProperty(ref _createdDateTime, value); 
        }

        /// <summary>
        /// Gets the nature.
        /// </summary>
        /// <value>
        /// The nature.
        /// </value>
        public string Nature 
        { 
            get => _nature;
            private set => SetProperty(ref _nature, value); 
        }

        /// <summary>
        /// Gets the modifying circumstances.
        /// </summary>
        /// <value>
        /// The modifying circumstances.
        /// </value>
        public string ModifyingCircumstances 
        { 
            get => _modifyingCircumstances;
            private set => SetProperty(ref _modifyingCircumstances, value); 
        }

        /// <summary>
        /// Gets the dispositions.
        /// </summary>
        /// <value>
        /// The dispositions.
        /// </value>
        public ObservableCollection<CadIncidentDispositionViewModel> Dispositions { get; }

        /// <summary>
        /// Gets the nature and modifying circumstances.
        /// </summary>
        public string NatureAndModifyingCircumstances => TextUtil.ConcatenateWithSeparator(Resources.Infrastructure_VerticalSeparator, Nature, ModifyingCircumstances);

        /// <inheritdoc />
        public ICadIncidentPreviousIncident Model { get; private set; }

        /// <inheritdoc />
        public void Initialize(ICadIncidentPreviousIncident model)
        {
            Model = model;
            UpdateValues();
        }

        /// <inheritdoc />
        public void UpdateFromModel(ICadIncidentPreviousIncident model)
        {
            Model = model;
            _uiContext.DispatchService.InvokeAsync(UpdateValues);
        }

        private void UpdateValues()
        {
            Id = Model.Incident.IncidentId;
            CreatedDateTime = Model.Incident.Created;
            Nature = Model.Incident.Nature?.Description;
            ModifyingCircumstances = Model.Incident.Nature?.ModifyingCircumstance?.DisplayString();
            
            RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));
            Dispositions.Clear();
            Dispositions.AddRange(Model.Dispositions.Select(CreateDispositionViewModel));
        }

        private CadIncidentDispositionViewModel CreateDispositionViewModel(ICadIncidentDisposition arg)
        {
            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDispositionViewModel, ICadIncidentDisposition>(arg);
        }
    }
}
