/*
 * Error state of a form node, exposed as issue lists that narrow in steps: AllIssues holds this
 * node's and its descendants' issues, VisibleIssues drops the AllowIfBlank ones, and
 * MagicModeFilteredIssues keeps only those for the current Magic Mode stage. ErrorsChanged signals
 * that these lists changed. After a stage change, RefreshNestedErrorCounts must run before
 * NestedErrorCounts is read.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Infrastructure.Util.Collections;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

/// <summary>
/// Because AllIssues includes descendants' issues, one error object at a composite node is enough
/// to summarize a whole subtree for a status indicator.
/// </summary>
public interface IBaseDataError : IFormContentViewModel
{
    /// <summary>
    /// Event raised when this error node's errors are changed.
    /// </summary>
    event EventHandler ErrorsChanged;

    /// <summary>
    /// List of ALL issues currently reported for this parent view model node. The list
    /// will include the issues of child view model nodes as well as the issues directly
    /// reported for this view model.
    /// </summary>
    IssueCollection AllIssues { get; }

    /// <summary>
    /// List of all issues from <see cref="AllIssues" /> that the system should actively
    /// display to the user.  This list excludes the AllowIfBlank issues of this
    /// view model node and all of its child/descendant view model nodes.
    /// AllowIfBlank issues are show to the user only according to the current INCOMPLETE flow state
    /// of the entire form.
    /// </summary>
    IssueCollection VisibleIssues { get; }

    /// <summary>
    /// List of all issues from <see cref="AllIssues" />, excluding AllowIfBlank issues,
    /// that should be shown when the curren Magic Mode stage is set to the stage of the
    /// issue. This list is the VisibleIssues list, further filtered according to the
    /// current Magic Mode stage.
    /// </summary>
    IssueCollection MagicModeFilteredIssues { get; }

    /// <summary>
    /// Counts errors blocking the current stages & those current blocking start form completeness.
    /// Useful for showing on case-related status notification indicator.  To be refreshed when stages change.
    /// </summary>
    NestedErrorCounts NestedErrorCounts { get; }

    /// <summary>
    /// Refreshes nested error statistics.
    /// </summary>
    void RefreshNestedErrorCounts();
}
