/*
 * Drives the form row for a records search on one composite field. It copies the field's entity
 * search state and results into bindable text, flags and commands, and turns user actions into
 * dialogs or calls on the field. Initialise must run before anything reads the field or the
 * context. It subscribes to the field's mode changes, the search's state changes and the magic
 * mode's open changes, then syncs once through UpdateSearchState. Search state events are queued
 * on the UI dispatcher, which rebuilds the texts and re-raises every derived property and command.
 * All dialogs that return a record go through OnQueryComplete, and Destroy removes the same
 * subscriptions.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class EntitySearchViewModel : BaseLoggingViewModel, IBaseFieldViewModel, ISelectable
    {
        private IFormViewModelContext _formViewModelContext;
        private readonly IEntityCopyService _entityCopyService;
        private readonly IEntityBarcodeParsingService _entityBarcodeParsingService;

        private ICompositeField _field;
        private MasterEntity? _masterEntity;

        private ActionCommandBase _queryEntityCommand;
        private ActionCommandBase _entitySearchHistoryCommand;
        private ActionCommandBase _searchEntityCommand;
        private ActionCommandBase _scanEntityCommand;
        private ActionCommandBase _dismissCommand;
        private ActionCommandBase _unDismissCommand;
        private ActionCommandBase _unlinkCommand;
        private ActionCommandBase _viewLinkedRecordCommand;

        /// <summary>
        /// Search taken from the field in Initialise; UpdateSearchState copies its State and
        /// Results into _searchState and _results, and the derived flags read those copies rather
        /// than the search itself.
        /// </summary>
        private IEntitySearch _entitySearch;
        private string _displayText;
        private string _descriptionText;
        private EntitySearchAlertLevel _alertLevel;
        private IEntitySearchResults _results;
        private EntitySearchState _searchState;
        private string _dismissText;
        private string _displayTextShort;

        public EntitySearchViewModel(
            ILogger<EntitySearchViewModel> logger,
            IUiContext uiContext,
            IEntityCopyService entityCopyService,
            IEntityBarcodeParsingService entityBarcodeParsingService)
            : base(logger, uiContext)
        {
            // Each instance gets a fresh GUID string as its ID, so IDs are unique per view model;
            // the context and the field only arrive later, through Initialise.
            _id = Guid.NewGuid().ToString();
            _entityCopyService = entityCopyService;
            _entityBarcodeParsingService = entityBarcodeParsingService;
        }

        #region IBaseFieldViewModel

        public string ID => _id;
        public string AutomationId => "EntitySearch";

        public bool IsVisible => true;
        public bool IsVisibleForReadOnly => false;
        public void CommitToModel()
        {
            // No free text allowed on search fields..
            // Intentionally does nothing..
        }
        public string Label => Resources.DataModel_RmsSearchPotentialMatch;
        public bool IsRequired => true; // Include invisible type asterisk to cell, since these fields are mandatory.

        public bool IsBlocked { get; }
        public bool HasInformation { get; }
        public bool IsValid { get; }
        public bool IsComplete { get; }

        /// <summary>
        /// Writes are discarded, so the value always follows the field's editability. The cast
        /// throws if the composite field is not also an IField, and a read before Initialise fails
        /// because _field is still unset.
        /// </summary>
        public bool ShowRequired { get => ((IField)_field).IsEditable; set {} }
        public bool IsEditable => ((IField)_field).IsEditable;

        public MasterEntity? MasterEntity => _masterEntity;

        /// <summary>
        /// The scan button needs an editable field and a parser that supports this master entity,
        /// which is null when the field is not an entity source.
        /// </summary>
        public bool IsEntityBarcodeScanVisible => IsEditable && _entityBarcodeParsingService.IsBarcodeParsingSupported(_masterEntity);

        /// <summary>
        /// Each command is built on the first read of its property and then cached;
        /// RaiseStateChanges uses null-conditional calls, so commands that were never read are
        /// skipped.
        /// </summary>
        public ICommand QueryEntityCommand =>
            _queryEntityCommand ??= CreateCommand(UserAction.RmsOpenEntityQueryDialog, QueryEntity, CanQueryEntity);
        public ICommand EntitySearchHistoryCommand =>
            _entitySearchHistoryCommand ??= CreateCommand(UserAction.RmsOpenSearchHistoryDialog, SearchHistory, CanSearchHistory);
        public ICommand SearchEntityCommand =>
            _searchEntityCommand ??= CreateCommand(UserAction.RmsOpenEntitySearchResultDialog, SearchEntity, CanSearchEntity);
        public ICommand ScanEntityCommand =>
            _scanEntityCommand ??= CreateCommand(UserAction.RmsOpenEntityScanDialog, ScanEntity, CanScanEntity);
        public ICommand DismissCommand =>
            _dismissCommand ??= CreateCommand(UserAction.RmsDismissEntitySearchResult, Dismiss, CanDismiss);
        public ICommand UsDismissCommand =>
            _unDismissCommand ??= CreateCommand(UserAction.RmsUndismissEntitySearchResult, UsDismiss, CanUnDismiss);
        public ICommand UnlinkCommand =>
            _unlinkCommand ??= CreateCommand(UserAction.RmsUnlink, Unlink, CanUnlink);
        public ICommand ViewLinkedRecordCommand =>
            _viewLinkedRecordCommand ??= CreateCommand(UserAction.RmsOpenViewLinkedRecordDialog, ViewLinkedRecord, CanViewLinkedRecord);

        #endregion

        #region EntitySearchViewModel

        public bool IsSearching => _searchState.IsSearching();
        /// <summary>
        /// True only while a search runs and nothing has come back yet; once results arrive during
        /// the search it turns false.
        /// </summary>
        public bool IsSearchingAndNoResults => _searchState.IsSearching() && !_results.HasResults();
        public bool HasResults => _results.HasResults();
        public bool HasUsableResults => _results.HasUsableResults();
        public bool HasManyResults => _results.HasManyResults();
        public bool HasSingleResult => _results.HasSingleResult();
        /// <summary>
        /// Results show only when the state passes IsValidForDisplayingResults and at least one
        /// result exists.
        /// </summary>
        public bool ShowResults => _searchState.IsValidForDisplayingResults() && _results.HasResults();
        public bool IsLinked => _searchState == EntitySearchState.Linked;
        public bool HasActionableDisplayText => ShowResults || IsLinked;
        /// <summary>
        /// The banner needs an editable field with results that are neither dismissed nor linked,
        /// and it hides while the form's magic mode is open; FormMagicModeOnIsOpenChanged re-raises
        /// it when that toggles.
        /// </summary>
        public bool IsBannerVisible =>
            IsEditable &&
            HasResults &&
            _searchState != EntitySearchState.Dismissed &&
            _searchState != EntitySearchState.Linked &&
            !_formViewModelContext.FormMagicMode.IsOpen;
        /// <summary>
        /// ShowDismiss and ShowUnDismiss never hold together: dismiss needs a state that is neither
        /// linked nor dismissed, while undismiss needs the dismissed state.
        /// </summary>
        public bool ShowDismiss =>
            IsEditable &&
            !IsLinked &&
            _searchState != EntitySearchState.Dismissed;
        public bool ShowUnDismiss =>
            IsEditable &&
            _searchState == EntitySearchState.Dismissed;
        public bool HasError => _searchState == EntitySearchState.Failed;
        public string Error => string.Empty;

        public string DisplayValue => DisplayText;

        public string DisplayText
        {
            get => _displayText;
            private set
            {
                // DisplayValue mirrors DisplayText, so its change is raised only when SetProperty
                // reports an actual change.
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
        public IEntitySearchResults Results
        {
            get => _results;
            private set => SetProperty(ref _results, value);
        }
        public EntitySearchState SearchState
        {
            get => _searchState;
            private set => SetProperty(ref _searchState, value);
        }

        #endregion

        #region ISelectable

        /// <summary>
        /// The row reports that it cannot be selected; IsSelected is a plain auto-property that
        /// raises no change notification.
        /// </summary>
        public bool CanSelect => false;
        public bool IsSelected { get; set; }

        #endregion

        private bool CanViewLinkedRecord()
        {
            return IsEditable && IsLinked;
        }

        private void ViewLinkedRecord()
        {
            IEntityData entityData = GetEntityData();

            // The callback ignores its argument and unlinks the field whenever the dialog invokes
            // it.
            _formViewModelContext.UiContext.OpenViewRecordDialog(
                entityData,
                _ =>
                {
                    Unlink();
                });
        }

        private bool CanUnlink()
        {
            return IsEditable && _searchState == EntitySearchState.Linked;
        }

        private void Unlink()
        {
            _field.UnlinkEntity();
        }

        private bool CanDismiss()
        {
            // Dismissal needs at least one result and a state that is not already dismissed.
            return
                IsEditable &&
                _results.HasResults() &&
                _searchState != EntitySearchState.Dismissed;
        }

        private void Dismiss()
        {
            // Nothing here changes SearchState directly; the displayed state only moves when the
            // search raises StateChanged.
            _field.DismissEntity();
        }

        private bool CanUnDismiss()
        {
            return IsEditable && _searchState == EntitySearchState.Dismissed;
        }

        private void UsDismiss()
        {
            _field.UndoDismissEntity();
        }

        private bool CanQueryEntity()
        {
            return IsEditable;
        }

        private void QueryEntity()
        {
            IEntityData entityData = GetEntityData();

            // The dialog receives the field's entity data, which is null if the field is not an
            // entity source, and reports the user's choice through OnQueryComplete.
            _formViewModelContext.UiContext.OpenSimpleEntityQueryDialog(
                entityData,
                OnQueryComplete);
        }

        private bool CanSearchEntity()
        {
            return
                IsEditable &&
                _results.HasResults() &&
                _searchState != EntitySearchState.Dismissed;
        }


        private void SearchHistory()
        {
            IEntityData entityData = GetEntityData();

            _formViewModelContext.UiContext.NavigateEntitySearchHistoryDialog(
                entityData,
                OnQueryComplete);
        }

        private bool CanSearchHistory()
        {
            return IsEditable;
        }

        private void SearchEntity()
        {
            IEntityData entityData = GetEntityData();

            // Unlike the other dialogs, this one also receives the live search object; the choice
            // still returns through OnQueryComplete.
            _formViewModelContext.UiContext.OpenEntitySearchResultsDialog(
                entityData,
                _entitySearch,
                OnQueryComplete);
        }

        private bool CanScanEntity()
        {
            return IsEditable;
        }

        private void ScanEntity()
        {
            IEntityData entityData = GetEntityData();

            _formViewModelContext.UiContext.OpenEntityScanDialog(
                entityData,
                OnQueryComplete);
        }


        private void OnQueryComplete(IEntityData entityData)
        {
            // Can only be null from back button press.
            if (entityData != null)
            {
                // The copy service writes the chosen record's data into the field, so the query,
                // history, results and scan dialogs all share this one path.
                _entityCopyService.SetEntityData(_field, entityData);
            }
        }

        private void EntitySearchOnStateChanged(object sender, EventArgs e)
        {
            // The refresh is queued on the UI dispatcher instead of running inside the handler, so
            // bound properties change on the dispatcher's thread.
            _formViewModelContext.UiContext.DispatchService.InvokeAsync(UpdateSearchState);
        }

        private void FieldOnModeChanged(object sender, EventArgs e)
        {
            // A mode change can flip IsEditable, which nearly every flag and command predicate
            // reads, so all of them are re-raised on the dispatcher.
            _formViewModelContext.UiContext.DispatchService.InvokeAsync(RaiseStateChanges);
        }

        private void UpdateSearchState()
        {
            SearchState = _entitySearch.State;
            Results = _entitySearch.Results;
            // SearchState and Results must be assigned before the texts, because the texts are
            // built from them together with the master entity captured in Initialise.
            DisplayText = SearchState.GenerateDisplayText(_masterEntity, Results);
            DisplayTextShort = SearchState.GenerateDisplayTextShort(_masterEntity, Results);
            DescriptionText = SearchState.GenerateDescriptionText(_masterEntity, Results);
            AlertLevel = SearchState.GenerateAlertLevel(Results);
            // Results?.TotalCount is null when Results is null, and null > 1 is false, which gives
            // the single text. For example, a TotalCount of 3 selects DismissAll and a TotalCount
            // of 1 selects Dismiss.
            DismissText = Results?.TotalCount > 1
                ? Resources.DataModel_RmsSearchDismissAll
                : Resources.DataModel_RmsSearchDismiss;

            // The computed flags have no setters, so their changes reach bindings only through
            // this broadcast.
            RaiseStateChanges();
        }

        /// <summary>
        /// Re-evaluates CanExecute on the commands already built and raises change notifications
        /// for every computed flag that depends on state, results or editability.
        /// </summary>
        public void RaiseStateChanges()
        {
            _queryEntityCommand?.RaiseCanExecuteChanged();
            _entitySearchHistoryCommand?.RaiseCanExecuteChanged();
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

        /// <summary>
        /// Returns null when the field does not implement IEntitySource, and that null is passed
        /// straight to the dialogs.
        /// </summary>
        private IEntityData GetEntityData()
        {
            IEntitySource entitySource = _field as IEntitySource;
            if (entitySource == null)
                return null;

            return entitySource.GetEntityData();
        }

        private MasterEntity? GetMasterEntity()
        {
            IEntitySource entitySource = _field as IEntitySource;
            if (entitySource == null)
                return null;

            return entitySource.GetMasterEntity();
        }

        public void Init()
        {
        }

        /// <summary>
        /// Must run once before the view model is used, because later members read _field and
        /// _formViewModelContext, which are set here.
        /// </summary>
        public void Initialise(IFormViewModelContext context, ICompositeField field, ICompositeNodeViewModel parentViewModel)
        {
            _formViewModelContext = context;
            _field = field;
            // The master entity is captured only here and reused for every text and barcode check.
            _masterEntity = GetMasterEntity();
            _entitySearch = field.EntitySearch;
            _field.ModeChanged += FieldOnModeChanged;
            _parent = parentViewModel;

            // The error view model shares this context, search and field; Destroy tears it down.
            ErrorInfo = new EntitySearchDataErrorViewModel(
                _formViewModelContext,
                this,
                _entitySearch,
                field);

            if (_formViewModelContext.FormMagicMode != null)
            {
                _formViewModelContext.FormMagicMode.IsOpenChanged += FormMagicModeOnIsOpenChanged;
            }

            if (_entitySearch != null)
            {
                _entitySearch.StateChanged += EntitySearchOnStateChanged;
            }

            // Syncs the texts and flags with the search's current state once, since the handlers
            // only react to later changes.
            UpdateSearchState();
        }

        private void FormMagicModeOnIsOpenChanged(object sender, EventArgs e)
        {
            // Only the banner depends on whether the magic mode is open, so only it is raised.
            RaisePropertyChanged(nameof(IsBannerVisible));
        }

        #region IBaseFieldViewModel

        private readonly string _id;
        private string _name;
        private ICompositeNodeViewModel _parent;
        private IBaseDataError _errorInfo;

        public string Name
        {
            get => _name;
            private set => SetProperty(ref _name, value);
        }

        public ICompositeNodeViewModel Parent
        {
            get => _parent;
            private set => SetProperty(ref _parent, value);
        }

        public IBaseDataError ErrorInfo
        {
            get => _errorInfo;
            private set => SetProperty(ref _errorInfo, value);
        }

        /// <summary>
        /// Detaches exactly the handlers attached in Initialise, with the same null guards, so the
        /// field, search and magic mode stop referencing this view model; ErrorInfo is destroyed if
        /// it exists.
        /// </summary>
        public void Destroy()
        {
            _field.ModeChanged -= FieldOnModeChanged;
            if (_formViewModelContext.FormMagicMode != null)
            {
                _formViewModelContext.FormMagicMode.IsOpenChanged -= FormMagicModeOnIsOpenChanged;
            }
            if (_entitySearch != null)
            {
                _entitySearch.StateChanged -= EntitySearchOnStateChanged;
            }
            ErrorInfo?.Destroy();
        }

        #endregion
    }
}
