/*
 * Mirrors an ISearchAlertSummary into bindable properties. It can be built empty and filled later
 * through Update, which copies every field from a non-null summary and ignores a null one. The
 * derived properties are computed from NumOfPriorityAlerts, and its setter raises their change
 * notifications. For example, three priority alerts give an overflow count of 2, so
 * IsPriorityOverflowVisible is true and NumExtraAlerts reads "+2". AlertOrder gives a sort key
 * that places priority alerts before notifications.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.ViewModels.Timeline.Alerts;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.ViewModels.Searching
{
    public class SearchAlertSummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the last non-null summary passed to Update; it is only stored and never read here.
        /// </summary>
        private ISearchAlertSummary _summary;
        private int _numOfParsedResults;
        private int _numOfUnparsedResults;
        private int _totalNumOfResults;
        private int _numOfPriorityAlerts;
        private SearchAlertLevel _alertLevel;
        private string _priorityAlertSummary;
        private bool _hasError;
        private string _errorTitle;
        private string _errorSummary;
        private IEnumerable<SearchAlert> _alerts;

        public SearchAlertSummaryViewModel(
            ISearchAlertSummary summary = null)
        {
            // Starting from null means that a parameterless construction leaves every property at
            // its default: counts are 0, strings are null and Alerts is null.
            _summary = null;
            Update(summary);
        }

        /// <summary>
        /// False for both null and an empty summary text, so a summary that only sets the count
        /// does not show the text area.
        /// </summary>
        public bool HasAlertSummary => !string.IsNullOrEmpty(PriorityAlertSummary);

        /// <summary>
        /// Overflow means priority alerts beyond the first one: 1 alert is not overflow, while 2
        /// alerts make the overflow visible.
        /// </summary>
        public bool IsPriorityOverflowVisible => NumOfPriorityAlerts > 1;

        /// <summary>
        /// Can be -1 when there are no priority alerts; NumExtraAlerts and
        /// IsPriorityOverflowVisible both test the value before using it.
        /// </summary>
        public int NumOfPriorityOverflowAlerts => NumOfPriorityAlerts - 1;

        public bool HasPriorityAlerts => NumOfPriorityAlerts > 0;

        public int NumOfParsedResults
        {
            get => _numOfParsedResults;
            private set => SetProperty(ref _numOfParsedResults, value);
        }

        public int NumOfUnparsedResults
        {
            get => _numOfUnparsedResults;
            private set => SetProperty(ref _numOfUnparsedResults, value);
        }

        public int TotalNumOfResults
        {
            get => _totalNumOfResults;
            private set => SetProperty(ref _totalNumOfResults, value);
        }

        public int NumOfPriorityAlerts
        {
            get => _numOfPriorityAlerts;
            private set
            {
                // Dependent properties are notified only when the count actually changes, because
                // SetProperty's result gates the extra notifications.
                if (SetProperty(ref _numOfPriorityAlerts, value))
                {
                    RaisePropertyChanged(nameof(IsPriorityOverflowVisible));
                    RaisePropertyChanged(nameof(NumOfPriorityOverflowAlerts));
                    RaisePropertyChanged(nameof(HasPriorityAlerts));
                    RaisePropertyChanged(nameof(NumExtraAlerts));
                }
            }
        }

        /// <summary>
        /// Worked examples: a count of 4 gives overflow 3 and the text "+3"; a count of 1 or 0
        /// gives an empty string rather than "+0" or "+-1".
        /// </summary>
        public string NumExtraAlerts => NumOfPriorityOverflowAlerts > 0 ? $"+{NumOfPriorityOverflowAlerts}" : string.Empty;

        public SearchAlertLevel AlertLevel
        {
            get => _alertLevel;
            private set => SetProperty(ref _alertLevel, value);
        }

        /// <summary>
        /// Sort key where a lower value comes first: Priority is 0, Notification is 1, and None or
        /// any unlisted level is 100.
        /// </summary>
        public int AlertOrder => AlertLevel switch
        {
            SearchAlertLevel.None => 100,
            SearchAlertLevel.Priority => 0,
            SearchAlertLevel.Notification => 1,
            _ => 100,
        };

        public string PriorityAlertSummary
        {
            get => _priorityAlertSummary;
            private set
            {
                // HasAlertSummary is computed from this text, so it is re-notified whenever the
                // text changes.
                if (SetProperty(ref _priorityAlertSummary, value))
                {
                    RaisePropertyChanged(nameof(HasAlertSummary));
                }
            }
        }

        public bool HasError
        {
            get => _hasError;
            private set => SetProperty(ref _hasError, value);
        }

        public string ErrorTitle
        {
            get => _errorTitle;
            private set => SetProperty(ref _errorTitle, value);
        }

        public string ErrorSummary
        {
            get => _errorSummary;
            private set => SetProperty(ref _errorSummary, value);
        }

        public IEnumerable<SearchAlert> Alerts
        {
            get => _alerts;
            private set => SetProperty(ref _alerts, value);
        }

        public void Update(ISearchAlertSummary summary)
        {
            // A null summary is ignored and the previous values remain displayed, which allows the
            // constructor to pass null.
            if (summary is not null)
            {
                _summary = summary;
                NumOfParsedResults = summary.NumOfParsedResults;
                NumOfUnparsedResults = summary.NumOfUnparsedResults;
                TotalNumOfResults = summary.TotalNumOfResults;
                NumOfPriorityAlerts = summary.NumOfPriorityAlerts;
                AlertLevel = summary.AlertLevel;
                PriorityAlertSummary = summary.PriorityAlertSummary;
                HasError = summary.HasError;
                ErrorTitle = summary.ErrorTitle;
                ErrorSummary = summary.ErrorSummary;
                // ToList copies the alerts into a new list at each update, so the binding sees a
                // snapshot; SearchAlerts must not be null or ToList throws.
                Alerts = summary.SearchAlerts.ToList();
                // Raised unconditionally so bindings refresh even when the priority count did not
                // change between updates.
                RaisePropertyChanged(nameof(HasPriorityAlerts));
            }
        }
    }
}
