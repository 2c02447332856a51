/*
 * Wraps a validation issue as a label view-model whose text follows the issue's message, and ranks
 * issues for display. IssueExtensions maps online status plus severity onto a private enum whose
 * declaration order is the sort key: offline errors rank 0 and offline information ranks 4.
 * IssueViewModel computes that rank once at construction and keeps the owning error and the
 * optional field. It finds the field's parent section lazily and caches it.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

public static class IssueExtensions
{
    public static int SortOrder(this IIssue issue)
    {
        return (int)issue.OrderedType();
    }

    private static OrderedIssueType OrderedType(this IIssue issue)
    {
        if (issue.IsOnline)
        {
            // Any online severity other than Error becomes OnlineWarning, so an online Incomplete
            // issue ranks 3.
            return issue.Severity == ValidationSeverity.Error ? OrderedIssueType.OnlineError : OrderedIssueType.OnlineWarning;
        }

        // For offline issues, every severity other than Error and Incomplete falls into the
        // default arm and ranks last as information.
        return issue.Severity switch
        {
            ValidationSeverity.Error => OrderedIssueType.OfflineError,
            ValidationSeverity.Incomplete => OrderedIssueType.OfflineIncomplete,
            _ => OrderedIssueType.OfflineInformation
        };
    }

    /// <summary>
    /// The numeric value of each member is its sort rank, so reordering these members changes
    /// display order.
    /// </summary>
    private enum OrderedIssueType
    {
        OfflineError,
        OfflineIncomplete,
        OnlineError,
        OnlineWarning,
        OfflineInformation
    }
}

/// <summary>
/// <inheritdoc cref="ErrorViewModel"/>
///
/// Extended to allow field-based association with a specific <see cref="IIssue"/>.
/// </summary>
public class IssueViewModel : DynamicLabelViewModel, IFocusableIssue
{
    private readonly IBaseFieldViewModel? _parentField;
    private IBaseFieldViewModel? _parentSection = null;

    public IssueViewModel(IUiContext uiContext, IBaseDataError parent, IBaseFieldViewModel? parentField, IIssue issue,
        Action? onChangeAction = null) : this(
        uiContext, parent, issue, onChangeAction)
    {
        _parentField = parentField;
    }

    public IssueViewModel(IUiContext uiContext, IBaseDataError parent, IIssue issue, Action? onChangeAction = null)
        : base(uiContext, issue.Message, onChangeAction)
    {
        Parent = parent;
        Issue = issue;
        // The rank is taken once here, while Severity and IsStale below read the issue live each
        // time.
        SortOrder = issue.SortOrder();
    }

    public IBaseDataError Parent { get; }
    public object? ParentError => Parent;

    /// <summary>
    /// Because ??= only stores non-null results, a field with no section found is searched again on
    /// every read.
    /// </summary>
    public object? ParentSection =>
        _parentSection ??= _parentField?.FindParentSection();

    public object? ParentField => _parentField;
    public IBaseFieldViewModel? InternalParentField => _parentField;
    public bool IsParentComposite => _parentField is ICompositeNodeViewModel;
    /// <summary>
    /// True only when the field is both a section and a ListFieldViewModel.
    /// </summary>
    public bool IsParentListSection => _parentField is ISectionViewModel and ListFieldViewModel;
    public IIssue Issue { get; }
    public int SortOrder { get; }
    public ValidationSeverity Severity => Issue.Severity;
    public bool IsStale => Issue.IsStale;
}
