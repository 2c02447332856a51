/*
 * Wraps one previous-incident model for display. Initialize stores the model and copies its id,
 * direct-hit flag, created time, nature and modifying circumstance into bindable properties. It
 * also rebuilds a collection of disposition view models. UpdateFromModel repeats that copy on the
 * UI dispatcher. The list view sorts and groups on IsDirectHit and CreatedDateTime, so those two
 * properties must keep their names.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DynamicData;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.Cad.ViewModels.PreviousIncidents;

public class CadPreviousIncidentViewModel : ViewModelBase, IParameterizedViewModel<ICadIncidentPreviousIncident>,
    IUpdateableModelWrapper<ICadIncidentPreviousIncident>
{
    private readonly IUiContext _uiContext;

    private DateTimeOffset? _createdDateTime;
    private string          _id;
    private string          _nature;
    private string          _modifyingCircumstances;

    private bool _isDirectHit;

    public CadPreviousIncidentViewModel(IUiContext uiContext)
    {
        _uiContext  = uiContext;
        // Created once and only cleared and refilled, so bindings keep the same collection
        // instance.
        Dispositions = new ObservableCollection<CadIncidentDispositionViewModel>();
    }

    public string Id
    {
        get => _id;
        private set => SetProperty(ref _id, value);
    }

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
    /// Has no backing field, so UpdateValues raises its change by hand after Nature and
    /// ModifyingCircumstances are set.
    /// </summary>
    public string NatureAndModifyingCircumstances =>
        TextUtil.ConcatenateWithSeparator(Resources.Infrastructure_VerticalSeparator, Nature, ModifyingCircumstances);

    /// <summary>
    /// Set by Initialize and UpdateFromModel; UpdateValues reads it, so Initialize must run before
    /// any update.
    /// </summary>
    public ICadIncidentPreviousIncident Model { get; private set; }

    public void Initialize(ICadIncidentPreviousIncident model)
    {
        Model = model;
        UpdateValues();
    }

    public void UpdateFromModel(ICadIncidentPreviousIncident model)
    {
        Model = model;
        // UpdateValues is queued asynchronously, so the properties and Dispositions change on the
        // UI thread after this method returns.
        _uiContext.DispatchService.InvokeAsync(UpdateValues);
    }

    private void UpdateValues()
    {
        Id = Model.Incident.IncidentId;
        // IsDirectHit and CreatedDateTime feed the list's live sort and grouping.
        IsDirectHit = Model.IsDirectHit;

        CreatedDateTime = Model.Incident.Created;
        // Both stay null when the incident has no Nature, and then the concatenation below has
        // nothing to join.
        Nature = Model.Incident.Nature?.Description;
        ModifyingCircumstances = Model.Incident.Nature?.ModifyingCircumstance?.DisplayString();
        RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));

        // Dispositions are replaced as a whole on every update; a model with no dispositions
        // leaves the collection empty.
        Dispositions.Clear();
        Dispositions.AddRange(Model.Dispositions.Select(CreateDispositionViewModel));
    }

    private CadIncidentDispositionViewModel CreateDispositionViewModel(ICadIncidentDisposition arg)
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDispositionViewModel, ICadIncidentDisposition>(arg);
    }
}
