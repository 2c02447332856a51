/*
 * Turns an entity search's single search issue into an error display: while the search blocks any
 * completeness stage it holds that one issue, and otherwise none. SetIssues rebuilds the list when
 * the search's complete status changes, queued on the UI dispatcher, or when magic mode's open
 * state changes. It then filters the issues for magic mode and notifies both magic mode and
 * ErrorsChanged listeners. Destroy removes the constructor's subscriptions and destroys both issue
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class EntitySearchDataErrorViewModel : BaseViewModel, IBaseFieldDataError
{
    /* This is a mostly stripped down version of BaseDataErrorViewModel with all relevant nested issues removed.

             Ideally we'd reuse BaseDataErrorViewModel directly, however we would need to add in a bunch of nested data
             errors in all base type view models (ex extending BasefieldViewModel/ListSectionFieldViewModel/TextFieldViewModel)
             in the constructor, similarly to how BasesectionFieldViewModel handles child fields. This seems quite heavy handed,
             and difficult to work with so we instead opt to create an entirely new error type to use only in the EntitySearch field.
             */

    #region Fields

    private readonly IFormViewModelContext _formContext;
    private readonly EntitySearchViewModel _fieldViewModel;
    private readonly IEntitySearch _entitySearch;
    private readonly ICompositeField _field;

    /// <summary>
    /// Holds at most one issue, the search issue, and is the collection exposed as VisibleIssues.
    /// </summary>
    private IssueCollection? _issues;
    /// <summary>
    /// Subset of the issues shown while fixing in magic mode; it is recomputed on every SetIssues
    /// call.
    /// </summary>
    private IssueCollection? _magicModeFilteredIssues;

    #endregion

    public event EventHandler? ErrorsChanged;

    public EntitySearchDataErrorViewModel(IFormViewModelContext formContext, EntitySearchViewModel fieldViewModel,
        IEntitySearch entitySearch, ICompositeField field)
    {
        // A new GUID for each instance, so every error view model has its own ID.
        ID = Guid.NewGuid().ToString();
        _formContext = formContext;
        _fieldViewModel = fieldViewModel;
        _entitySearch = entitySearch;
        _field = field;
        // Both collections start empty, so AllIssues and MagicModeFilteredIssues return a
        // collection before the first event arrives.
        _issues = [];
        _magicModeFilteredIssues = [];

        _field.EntitySearch.CompleteStatusChanged += OnEntitySearchCompleteStatusChanged;

        if (_formContext.FormMagicMode != null)
        {
            _formContext.FormMagicMode.IsOpenChanged += OnMagicModeOpened;
        }
    }

    public string ID { get; }
    public string? AutomationId => _fieldViewModel.AutomationId + "-ErrorInfo";
    public IMagicModeViewModel? MagicMode => _formContext.FormMagicMode;
    public INodeViewModel NodeViewModel => _fieldViewModel;
    public IBaseFieldViewModel ParentViewModel => _fieldViewModel;

    #region Visibility

    /// <summary>
    /// Visible whenever any issue exists, whatever the magic mode filtering.
    /// </summary>
    public bool IsVisible => AllIssues.HasIssues;
    public bool IsVisibleForReadOnly => false;

    #endregion

    #region Issues

    public IssueCollection AllIssues
    {
        get => _issues!;
        private set
        {
            // The old collection is destroyed only after a real replacement, and VisibleIssues and
            // IsVisible are raised again because both read the issue collection.
            var oldIssues = _issues;
            if (SetProperty(ref _issues, value))
            {
                oldIssues?.Destroy();

                RaisePropertyChanged(nameof(VisibleIssues));
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
    }

    public IssueCollection MagicModeFilteredIssues
    {
        get => _magicModeFilteredIssues!;
        private set
        {
            if (SetProperty(ref _magicModeFilteredIssues, value))
            {
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
    }

    #endregion

    public IssueCollection? VisibleIssues => _issues;
    /// <summary>
    /// None when the search has no issue, which is the condition that empties the issue list.
    /// </summary>
    public CompletenessStage BlockedStages => _entitySearch.SearchIssue?.BlockedStages ?? CompletenessStage.None;
    public NestedErrorCounts NestedErrorCounts => NestedErrorCounts.Default;

    #region Issue handling

    private void OnMagicModeOpened(object? sender, EventArgs e)
    {
        SetIssues();
    }

    private void OnEntitySearchCompleteStatusChanged(object? sender, EventArgs eventArgs)
    {
        _formContext.UiContext.DispatchService.InvokeAsync(SetIssues);
    }

    private void SetIssues()
    {
        // An issue is added only when the search blocks a stage and the list is empty, and removed
        // only when nothing is blocked and the list has items. Otherwise the existing collection
        // stays; for example, a second blocking status change keeps the same IssueViewModel
        // instead of creating a new one.
        if (BlockedStages != CompletenessStage.None && !AllIssues.Any())
        {
            var issueViewModel = new IssueViewModel(_formContext.UiContext, this, ParentViewModel, _entitySearch.SearchIssue);
            AllIssues = [issueViewModel];
        }
        else if (BlockedStages == CompletenessStage.None && AllIssues.Any())
        {
            AllIssues = [];
        }

        // The filtered set and the notifications are refreshed on every call, even when AllIssues
        // did not change, because a change in magic mode's open state alone changes the filter.
        MagicModeFilteredIssues = FilterMagicModeIssues(_issues!);
        _formContext.FormMagicMode?.NotifyNodeErrorsChanged(this);
        ErrorsChanged?.Invoke(this, EventArgs.Empty);
    }

    protected virtual IssueCollection FilterMagicModeIssues(IEnumerable<IssueViewModel> allIssues) =>
        new(allIssues.Where(IsMagicModeIssue));

    private bool IsMagicModeIssue(IssueViewModel x)
    {
        var formMagicMode = _formContext.FormMagicMode;
        // With magic mode absent or closed, every issue passes; while it is open, only issues that
        // block the stage being fixed pass.
        return formMagicMode == null || !formMagicMode.IsOpen ||
               x.Issue.BlocksAnyStage(_formContext.FormMagicMode!.FixingIssuesForStage);
    }

    #endregion

    #region Errors changes

    public void RefreshNestedErrorCounts()
    {
        RaisePropertyChanged(nameof(NestedErrorCounts));
    }

    #endregion

    public void Destroy()
    {
        // Removes the subscriptions the constructor added before the collections are destroyed.
        _field.EntitySearch.CompleteStatusChanged -= OnEntitySearchCompleteStatusChanged;

        if (_formContext.FormMagicMode != null)
        {
            _formContext.FormMagicMode.IsOpenChanged -= OnMagicModeOpened;
        }

        _issues?.Destroy();
        _magicModeFilteredIssues?.Destroy();
        // Magic mode is notified once more after both collections are destroyed.
        _formContext.FormMagicMode?.NotifyNodeErrorsChanged(this);
    }
}
