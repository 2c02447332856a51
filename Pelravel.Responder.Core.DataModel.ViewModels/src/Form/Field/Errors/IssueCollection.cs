/*
 * A read-only list of issue view models that keeps running counts by severity, staleness and
 * online state. Each Add updates the counts for that item only, and nothing removes single items,
 * so the counts match the list until Destroy destroys every item and sets every count to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public class IssueCollection : BaseViewModel, IReadOnlyList<IssueViewModel>
    {
        private readonly List<IssueViewModel> _issues;

        public IssueCollection(IEnumerable<IssueViewModel> issues) : this()
        {
            issues.ForEach(Add);
        }

        public IssueCollection()
        {
            _issues = new List<IssueViewModel>();
        }

        public int ErrorCount { get; private set; }
        public int InformationCount { get; private set; }
        public int IncompleteCount { get; private set; }
        public int StaleCount { get; private set; }
        public int OnlineErrorCount { get; private set; }
        public int OnlineWarningCount { get; private set; }
        public int OfflineSubmitCount { get; private set; }

        public bool HasIssues => Count > 0;
        /// <summary>
        /// Example: three issues that are all stale give false, while one fresh issue among them
        /// gives true.
        /// </summary>
        public bool HasNonStaleIssues => HasIssues && StaleCount < Count;

        public void Add(IssueViewModel issue)
        {
            _issues.Add(issue);
            UpdateCounts(issue);
        }

        private void UpdateCounts(IssueViewModel issue)
        {
            UpdateSeverityCount(issue);
            StaleCount += issue.IsStale ? 1 : 0;

            // An online issue counts as a warning when it blocks no stage and as an error
            // otherwise, then returns, so online issues never count toward OfflineSubmitCount.
            if (issue.Issue.IsOnline)
            {
                if (issue.Issue.BlockedStages == CompletenessStage.None)
                {
                    OnlineWarningCount++;
                    return;
                }

                OnlineErrorCount++;
                return;
            }

            // An offline issue counts here when it blocks completing or submitting. Other offline
            // issues add to none of the online or offline counts.
            if (issue.Issue.BlockedStages.HasAnyFlag(CompletenessStage.CompleteOrSubmit))
            {
                OfflineSubmitCount++;
            }
        }

        private void UpdateSeverityCount(IssueViewModel issue)
        {
            switch (issue.Severity)
            {
                case ValidationSeverity.Error:
                    ErrorCount++;
                    return;
                case ValidationSeverity.Incomplete:
                    IncompleteCount++;
                    return;
                case ValidationSeverity.Information:
                    InformationCount++;
                    return;
                default:
                    // Any other severity throws, so building a collection fails on an issue whose
                    // severity is outside these three.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public IEnumerator<IssueViewModel> GetEnumerator() => _issues.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public int Count => _issues.Count;

        public IssueViewModel this[int index] => _issues[index];

        public void Destroy()
        {
            _issues.ForEach(x => x.Destroy());
            _issues.Clear();

            ErrorCount = InformationCount = IncompleteCount = StaleCount = OnlineErrorCount = OnlineWarningCount = OfflineSubmitCount = 0;
        }
    }
}
