/*
 * Shows the incident records from an incident record search as a filtered list that the user can
 * search and pick from inside a full-height wizard dialog. Text typed into SearchText goes to the
 * search object. Its results flow through a DynamicData pipeline built in OnNavigatedTo and come
 * out as view models exposed by DisplayedRecords. Its StateChanged event copies the search state
 * and the additional-results flag onto this view model. Subclasses supply the title, the case
 * numbers to hide, and what choosing or adding a record does.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Records.IncidentRecord;

public abstract class BaseRecordSearchViewModel : BaseNavigationViewModel, IWizardItemViewModel
{
    /// <summary>
    /// This view model owns the search object, and Destroy disposes it after unhooking
    /// StateChanged.
    /// </summary>
    private readonly IIncidentRecordSearch _recordSearch;

    protected readonly IIncidentRecordsService IncidentRecordsService;
    protected readonly ILogger Logger;
    protected readonly IUiContext UiContext;
    
    private ActionCommand<IncidentRecordViewModel> _chooseRecordCommand;
    private ActionCommand _addNewCommand;
    private bool _hasAdditionalResults;
    private IDisposable _incidentChangeSubscription;
    private ReadOnlyObservableCollection<IncidentRecordViewModel> _records;
    private IncidentRecordSearchState _searchState;
    private string _searchText;
    private object _tag;

    public abstract string Title { get; }
    /// <summary>
    /// Case numbers to hide from the list; the pipeline calls Contains on this sequence for each
    /// record that reaches that filter.
    /// </summary>
    protected abstract System.Collections.Generic.IEnumerable<string> FilteredCaseNumbers { get; }

    protected abstract void AddNew();

    protected abstract void ChooseRecord(IncidentRecordViewModel record);
    
    protected BaseRecordSearchViewModel(
        ILogger logger,
        IUiContext uiContext, 
        IIncidentRecordSearch recordSearch, 
        IIncidentRecordsService incidentRecordsService
    ) : base(logger, uiContext) {
        Logger = logger;
        UiContext = uiContext;
        
        _recordSearch = recordSearch;
        IncidentRecordsService = incidentRecordsService;

        // The handler is attached at construction, before any navigation, so state changes are
        // copied even before the record pipeline exists; Destroy removes it.
        _recordSearch.StateChanged += OnRecordSearchStateChanged;
    }
    
    public DialogType DialogType => DialogType.FullHeight;
    
    public object Tag => _tag;
    
    public string Subtitle => null;
    
    public string SearchText 
    {
        get => _searchText;
        set
        {
            if (SetProperty(ref _searchText, value))
            {
                OnSearchTextChanged();
            }
        }
    }
    
    public System.Collections.Generic.ICollection<IncidentRecordViewModel> DisplayedRecords => _records;
    
    public IncidentRecordSearchState State 
    {
        get => _searchState;
        private set => SetProperty(ref _searchState, value);
    }
    
    public bool AdditionalResults
    {
        get => _hasAdditionalResults;
        private set => SetProperty(ref _hasAdditionalResults, value);
    }

    public ActionCommand<IncidentRecordViewModel> ChooseRecordCommand => _chooseRecordCommand ??= new ActionCommand<IncidentRecordViewModel>(ChooseRecord);
    
    public bool CanAddNew => IncidentRecordsService.FormIncidentInfo.IsCreateableOnIncidentLink;

    /// <summary>
    /// CanExecute reads the service's form info each time it is queried, so the command follows the
    /// current value rather than a snapshot taken at creation.
    /// </summary>
    public ActionCommand AddNewCommand => _addNewCommand ??= new ActionCommand(AddNew, () => CanAddNew);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        
        // Tag comes from the DialogTag navigation parameter and is set nowhere else, so it is null
        // until the view has been navigated to.
        _tag = p.Get<object>("DialogTag");

        // Changes are moved onto the UI scheduler before anything touches the bound collection.
        // OnItemRefreshed comes before the filters, so refreshing any record, even one filtered
        // out later, re-raises DisplayedRecords. Records without read permission or with a hidden
        // case number are dropped. The remaining records are wrapped in view models, which are
        // destroyed when removed. Bind fills _records and resets the whole collection, instead of
        // replaying each change, when a batch has more than 25 changes.
        _incidentChangeSubscription = _recordSearch.ConnectToIncidentRecords()
                             .ObserveOn(UiContext.DispatchService.Scheduler)
                             .OnItemRefreshed(OnItemRefreshed)
                             .Filter(x => x.HasReadPermissions)
                             .Filter(x=> !FilteredCaseNumbers.Contains(x.CaseNumber)) 
                             .Transform(CreateIncidentRecordViewModel)
                             .OnItemRemoved(x => x.Destroy())
                             .Bind(out _records, 25)
                             .Subscribe();
        
        // Bind is the only place that assigns _records, so the binding is told to re-read
        // DisplayedRecords once the collection exists.
        RaisePropertyChanged(nameof(DisplayedRecords));
    }

    private void OnSearchTextChanged()
    {
        _recordSearch.Search(SearchText); 
    }

    private void OnItemRefreshed(IIncidentRecord record)
    {
        RaisePropertyChanged(nameof(DisplayedRecords));
    }

    /// <summary>
    /// Each time the event fires, both values are read back from the search object; the event args
    /// are not used.
    /// </summary>
    private void OnRecordSearchStateChanged(object sender, EventArgs e)
    {
        State = _recordSearch.State;
        AdditionalResults = _recordSearch.AdditionalResults;
    }

    private IncidentRecordViewModel CreateIncidentRecordViewModel(IIncidentRecord incidentRecord)
    {
        // Each record view model gets the search text in effect at the moment its record enters
        // the list, together with the service's form label.
        return new IncidentRecordViewModel(UiContext.LoggerFactory.CreateLogger<IncidentRecordViewModel>(), incidentRecord, UiContext, IncidentRecordsService.IncidentRecordFormLabel, SearchText);
    }

    public override void Destroy()
    {
        base.Destroy();
        
        _incidentChangeSubscription?.Dispose();
        _incidentChangeSubscription = null;
        
        _recordSearch.StateChanged -= OnRecordSearchStateChanged;
        _recordSearch.Dispose();
        
        // Any record view models still in the list are destroyed last; the null-conditional is
        // needed because _records stays null if the view was never navigated to.
        _records?.ForEach(x => x.Destroy());
    }
}
