/*
 * Error state of a form content node. It exposes issue lists, counts and navigation between
 * issues, and raises ErrorsChanged when the errors change.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public interface IBaseDataError : IFormContentViewModel
    {
        event EventHandler ErrorsChanged;

        bool HasIssues { get; }
        bool HasError { get; }
        
        IReadOnlyList<IssueViewModel> SeverityFilteredIssues { get; }

        IReadOnlyList<IssueViewModel> AllIssues { get; }
        
        BaseDataErrorCounts ErrorCounts { get; }

        /// <summary>
        /// Steps backward or forward through the issue list, starting from the given issue.
        /// </summary>
        IssueViewModel FindPrevIssue(IssueViewModel issue);
        
        IssueViewModel FindNextIssue(IssueViewModel issue);

        void RefreshErrorCounts();
    }
}
