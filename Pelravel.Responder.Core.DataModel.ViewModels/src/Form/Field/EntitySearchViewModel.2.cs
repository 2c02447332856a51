/*
 * Shows the state of an entity search attached to a composite form field and lets the user query,
 * scan, open results for, dismiss, undo a dismissal of, view and unlink a matching record.
 * Initialise stores the context and field, resolves the master entity and search, subscribes to
 * field mode, search state and magic-mode open changes, then takes a first snapshot through
 * UpdateSearchState. That method copies state and results into bindable properties, builds the
 * display texts and alert level, and calls RaiseStateChanges so commands and derived flags are
 * re-read. Commands only call into the field or open dialogs, and the resulting changes come back
 * through the search's StateChanged event.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Patterns;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class EntitySearchViewModel : ViewModelBase, IBaseFieldViewModel
    {
        private IFormViewModelContext _formViewModelContext;
        private readonly IEntityCopyService _entityCopyService;
        private readonly IEntityBarcodeParsingService _entityBarcodeParsingService;

        private ICompositeField? _field;
        private MasterEntity? _masterEntity;

        private ActionCommand? _queryEntityCommand;
        private ActionCommand? _searchEntityCommand;
        private ActionCommand? _scanEntityCommand;
        private ActionCommand? _dismissCommand;
        private ActionCommand? _unDismissCommand;
        private ActionCommand? _unlinkCommand;
        private ActionCommand? _viewLinkedRecordCommand;

        private IEntitySearch? _entitySearch;

        private string _displayText;
        private string _descriptionText;
        private EntitySearchAlertLevel _alertLevel;
        private IEntitySearchResults? _results;
        private EntitySearchState _searchState;
        private string _dismissText;
        private string _displayTextShort;
        private readonly string _id;

        public EntitySearchViewModel(
            IEntityCopyService entityCopyService,
            IEntityBarcodeParsingService entityBarcodeParsingService
        )
        {
            // Each instance gets a fresh GUID string, so two view models for the same field still
            // have different IDs.
            _id = System.Guid.NewGuid().ToString();
            _entityCopyService = entityCopyService;
            _entityBarcodeParsingService = entityBarcodeParsingService;
        }
        
        public string ID => _id;
        public string AutomationId => "EntitySearch";
        public bool IsVisible => true;
        public bool IsVisibleForReadOnly => false;

        /// <summary>
        /// The commands act on the field directly, so there is nothing left to write back here.
        /// </summary>
        public void CommitToModel()
        {
        }

        public string Label => Resources.DataModel_RmsSearchPotentialMatch;

        public bool IsRequired => true;

        public bool IsBlocked { get; }

        public bool IsValid { get; }

        public bool IsComplete { get; }

        /// <summary>
        /// Mirrors the field's editability; the setter discards the value, so binding writes have
        /// no effect, and reading it before Initialise dereferences a null field.
        /// </summary>
        public bool ShowRequired
        {
            get => _field!.IsEditable;
            set {}
        }

        public bool IsEditable => _field!.IsEditable;
        public MasterEntity? MasterEntity => _masterEntity;

        /// <summary>
        /// True only when the field is editable and the parsing service accepts the master entity,
        /// which is null when the field is not an IEntitySource.
        /// </summary>
        public bool IsEntityBarcodeScanVisible =>
            this.IsEditable &&
            _entityBarcodeParsingService.IsBarcodeParsingSupported(_masterEntity);

        /// <summary>
        /// Each command is created on first read and then cached; until it has been read,
        /// RaiseStateChanges skips it through its null-conditional call.
        /// </summary>
        public ICommand QueryEntityCommand => _queryEntityCommand ??= new ActionCommand(
            QueryEntity,
            CanQueryEntity
        );

        public ICommand SearchEntityCommand => _searchEntityCommand ??= new ActionCommand(
            SearchEntity,
            CanSearchEntity
        );
        
        public ActionCommand ScanEntityCommand => _scanEntityCommand ??= new ActionCommand(
            ScanEntity,
            CanScanEntity
        );

        public ICommand DismissCommand => _dismissCommand ??= new ActionCommand(
            Dismiss,
            CanDismiss
        );

        public ICommand UsDismissCommand => _unDismissCommand ??= new ActionCommand(
            UsDismiss,
            CanUnDismiss
        );

        public ICommand UnlinkCommand => _unlinkCommand ??= new ActionCommand(
            Unlink,
            CanUnlink
        );

        public ICommand ViewLinkedRecordCommand => _viewLinkedRecordCommand ??= new ActionCommand(
            ViewLinkedRecord,
            CanViewLinkedRecord
        );

        public bool IsSearching => _searchState.IsSearching();

        public bool IsSearchingAndNoResults =>
            _searchState.IsSearching() &&
            _results.HasResults() == false;
        
        public bool HasResults => _results.HasResults();

        public bool HasUsableResults => _results.HasUsableResults();
        
        public bool HasManyResults => _results.HasManyResults();
        
        public bool HasSingleResult => _results.HasSingleResult();

        /// <summary>
        /// Results are shown only in a state that the extension accepts for display and only when
        /// some results exist.
        /// </summary>
        public bool ShowResults => _searchState.IsValidForDisplayingResults() && 
                                   _results.HasResults();

        public bool IsLinked => _searchState == EntitySearchState.Linked;

        public bool HasActionableDisplayText => ShowResults || IsLinked;

        /// <summary>
        /// Needs an editable field, some results, a state that is neither Dismissed nor Linked, and
        /// magic mode not open; a missing magic mode and an IsOpen of false or null both count as
        /// not open.
        /// </summary>
        public bool IsBannerVisible =>
            IsEditable && 
            HasResults && 
            _searchState != EntitySearchState.Dismissed &&
            _searchState != EntitySearchState.Linked &&
            _formViewModelContext.FormMagicMode?.IsOpen != true;

        public bool ShowDismiss => 
            IsEditable &&
            IsLinked == false && 
            _searchState != EntitySearchState.Dismissed;

        public bool ShowUnDismiss => 
            IsEditable && 
            _searchState == EntitySearchState.Dismissed;

        public bool HasError => _searchState == EntitySearchState.Error;

        public string Error => string.Empty;

        public string DisplayValue => DisplayText;
        /// <summary>
        /// DisplayValue only forwards DisplayText, so a change notification is raised for it too,
        /// but only when SetProperty reports an actual change.
        /// </summary>
        public string DisplayText
        {
            get => _displayText;
            private set
            {
                if (SetProperty(ref _displayText, value))
                {
                    RaisePropertyChanged(nameof(DisplayValue));
                }
            }
        }

        public string DisplayTextShort
        {
            get => _displayTextShort;
            private set => SetProperty(ref _displayTextShort, value);
        }

        public string DescriptionText
        {
            get => _descriptionText;
            private set => SetProperty(ref _descriptionText, value);
        }

        public string DismissText
        {
            get => _dismissText;
            private set => SetProperty(ref _dismissText, value);
        }

        public EntitySearchAlertLevel AlertLevel
        {
            get => _alertLevel;
            private set => SetProperty(ref _alertLevel, value);
        }

        public IEntitySearchResults? Results
        {
            get => _results;
            private set => SetProperty(ref _results, value);
        }

        public EntitySearchState SearchState
        {
            get => _searchState;
            private set => SetProperty(ref _searchState, value);
        }

        public string Name { get; private set; }

        public ICompositeNodeViewModel? Parent { get; private set; }

        public void Init()
        {
        }

        /// <summary>
        /// Must run before any member that dereferences _field, such as IsEditable, ShowRequired or
        /// the command predicates; the master entity is resolved once here and is not refreshed
        /// later.
        /// </summary>
        public void Initialise(IFormViewModelContext context, ICompositeField field, ICompositeNodeViewModel parentViewModel)
        {
            _formViewModelContext = context;
            _field = field;
            _masterEntity = GetMasterEntity();
            _entitySearch = field.EntitySearch;
            _field.ModeChanged += FieldOnModeChanged;
            Parent = parentViewModel;
            
            // The error view model is built once per Initialise from the same context, search and
            // field as this view model.
            ErrorInfo = new EntitySearchDataErrorViewModel(
                _formViewModelContext,
                this,
                _entitySearch,
                field
            );

            if (_formViewModelContext.FormMagicMode != null)
            {
                _formViewModelContext.FormMagicMode.IsOpenChanged += FormMagicModeOnIsOpenChanged;
            }

            if (_entitySearch != null)
            {
                _entitySearch.StateChanged += EntitySearchOnStateChanged;
            }

            // Takes the current search state right away, so the view is filled without waiting for
            // the first StateChanged event.
            UpdateSearchState();
        }
        
        /// <summary>
        /// The derived flags read _searchState, _results, the field and magic mode, none of which
        /// notify for this class, so after any change every CanExecute result and flag is
        /// re-announced together.
        /// </summary>
        public void RaiseStateChanges()
        {
            _queryEntityCommand?.RaiseCanExecuteChanged();
            _searchEntityCommand?.RaiseCanExecuteChanged();
            _scanEntityCommand?.RaiseCanExecuteChanged();
            _dismissCommand?.RaiseCanExecuteChanged();
            _unDismissCommand?.RaiseCanExecuteChanged();
            _unlinkCommand?.RaiseCanExecuteChanged();
            _viewLinkedRecordCommand?.RaiseCanExecuteChanged();
            
            RaisePropertyChanged(nameof(IsEditable));
            RaisePropertyChanged(nameof(ShowRequired));
            RaisePropertyChanged(nameof(IsSearching));
            RaisePropertyChanged(nameof(IsSearchingAndNoResults));
            RaisePropertyChanged(nameof(HasResults));
            RaisePropertyChanged(nameof(HasUsableResults));
            RaisePropertyChanged(nameof(HasManyResults));
            RaisePropertyChanged(nameof(HasSingleResult));
            RaisePropertyChanged(nameof(ShowResults));
            RaisePropertyChanged(nameof(ShowDismiss));
            RaisePropertyChanged(nameof(ShowUnDismiss));
            RaisePropertyChanged(nameof(HasError));
            RaisePropertyChanged(nameof(IsLinked));
            RaisePropertyChanged(nameof(HasActionableDisplayText));
            RaisePropertyChanged(nameof(IsBannerVisible));
            RaisePropertyChanged(nameof(IsEntityBarcodeScanVisible));
        }

        /* View Linked Record */
        private bool CanViewLinkedRecord() =>
            IsEditable &&
            IsLinked;

        /// <summary>
        /// Whenever the dialog invokes its callback, the field is unlinked regardless of the
        /// argument passed.
        /// </summary>
        private void ViewLinkedRecord()
        {
            var entityData = GetEntityData();
            _formViewModelContext.UiContext.OpenViewRecordDialog(
                entityData,
                _ => Unlink()
            );
        }

        /* Unlink from Linked Record */
        private bool CanUnlink() =>
            IsEditable &&
            _searchState == EntitySearchState.Linked;

        /// <summary>
        /// Unlink, Dismiss and UsDismiss only ask the field to change; the displayed state follows
        /// when the search raises StateChanged.
        /// </summary>
        private void Unlink() => 
            _field!.UnlinkEntity();

        /* Dismiss Results */
        private bool CanDismiss() => 
            IsEditable &&
            _results.HasResults() &&
            _searchState != EntitySearchState.Dismissed;

        private void Dismiss() => 
            _field!.DismissEntity();

        /* Undo Dismiss Results */
        private bool CanUnDismiss() => 
            IsEditable &&
            _searchState == EntitySearchState.Dismissed;

        private void UsDismiss() => 
            _field!.UndoDismissEntity();

        /* Launch Query Dialog */
        private bool CanQueryEntity() => IsEditable;

        /// <summary>
        /// QueryEntity, SearchEntity and ScanEntity each open a dialog with the current entity data
        /// and share OnQueryComplete as the callback.
        /// </summary>
        private void QueryEntity()
        {
            var entityData = GetEntityData();
            _formViewModelContext.UiContext.OpenEntityQueryDialog(entityData, OnQueryComplete);
        }
        
        /// <summary>
        /// Uses the same condition as CanDismiss: results must exist and must not have been
        /// dismissed.
        /// </summary>
        private bool CanSearchEntity() =>
            IsEditable &&
            _results.HasResults() &&
            _searchState != EntitySearchState.Dismissed;

        private void SearchEntity()
        {
            var entityData = GetEntityData();
            _formViewModelContext.UiContext
                .OpenEntitySearchResultsDialog(entityData, _entitySearch, OnQueryComplete);
        }

        /* Launch Entity Scan Dialog */
        private bool CanScanEntity() => IsEditable;

        private void ScanEntity()
        {
            var entityData = GetEntityData();
            _formViewModelContext.UiContext.OpenEntityScanDialog(entityData, OnQueryComplete);
        }

        /// <summary>
        /// A null result leaves the field unchanged; otherwise the copy service writes the chosen
        /// entity data into the field.
        /// </summary>
        private void OnQueryComplete(IEntityData? entityData)
        {
            if (entityData != null)
            {
                _entityCopyService.SetEntityData(_field!, entityData);
            }
        }
        
        /// <summary>
        /// The update is handed to the dispatch service rather than applied inside the handler, so
        /// it runs whenever the dispatcher executes it.
        /// </summary>
        private void EntitySearchOnStateChanged(object sender, EventArgs e)
        {
            _formViewModelContext.UiContext.DispatchService.InvokeAsync(() =>
            {
                UpdateSearchState();
            });
        }

        /// <summary>
        /// A mode change can flip IsEditable, which most flags and every CanExecute predicate
        /// depend on, so everything is re-raised.
        /// </summary>
        private void FieldOnModeChanged(object sender, EventArgs e) =>
            _formViewModelContext.UiContext.DispatchService.InvokeAsync(RaiseStateChanges);

        /// <summary>
        /// Requires a non-null search; State and Results are assigned first because the text and
        /// alert generators read them back through these properties.
        /// </summary>
        private void UpdateSearchState()
        {
            SearchState = _entitySearch!.State;
            Results = _entitySearch.Results;

            DisplayText = EntitySearchExtensions.GenerateDisplayText(
                SearchState,
                _masterEntity,
                Results
            );

            DisplayTextShort = EntitySearchExtensions.GenerateDisplayTextShort(
                SearchState,
                _masterEntity,
                Results
            );
            
            DescriptionText = EntitySearchExtensions.GenerateDescriptionText(
                SearchState,
                _masterEntity,
                Results
            );

            AlertLevel = EntitySearchExtensions.GenerateAlertLevel(
                SearchState,
                Results
            );

            // For example, a TotalCount of 3 picks the dismiss-all text, while a count of 1 or
            // null Results picks the single text, because the lifted comparison with null yields
            // false.
            DismissText = Results?.TotalCount > 1
                ? Resources.DataModel_RmsSearchDismissAll
                : Resources.DataModel_RmsSearchDismiss;

            // Raised last so that flags and predicates read the state and results assigned above.
            RaiseStateChanges();
        }

        /// <summary>
        /// Null when the field does not implement IEntitySource, and the dialogs then receive null
        /// entity data.
        /// </summary>
        private IEntityData? GetEntityData()
        {
            var entitySource = _field as IEntitySource;
            return entitySource?.GetEntityData();
        }

        private MasterEntity? GetMasterEntity()
        {
            var entitySource = _field as IEntitySource;
            return entitySource?.GetMasterEntity();
        }


        /// <summary>
        /// Only the banner depends on magic mode, so only that flag is re-raised.
        /// </summary>
        private void FormMagicModeOnIsOpenChanged(object sender, EventArgs e) => 
            RaisePropertyChanged(nameof(IsBannerVisible));

        /// <summary>
        /// Removes the three handlers added in Initialise; without this, the field, search and
        /// magic mode keep this view model reachable through their events. Calling it before
        /// Initialise dereferences a null field.
        /// </summary>
        public void Destroy()
        {
            _field!.ModeChanged -= FieldOnModeChanged;
            if (_formViewModelContext.FormMagicMode != null)
            {
                _formViewModelContext.FormMagicMode.IsOpenChanged -= FormMagicModeOnIsOpenChanged;
            }
            if (_entitySearch != null)
            {
                _entitySearch.StateChanged -= EntitySearchOnStateChanged;
            }
        }
        
        /// <summary>
        /// Never selectable; IsSelected is a plain auto-property that raises no change
        /// notification.
        /// </summary>
        public bool CanSelect => false;
        
        public bool IsSelected { get; set; }

        public IBaseDataError? ErrorInfo { get; private set; }
    }
}
