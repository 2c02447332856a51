/*
 * Turns a search alert summary into bindable properties for a summary view. Update copies every
 * value from the summary into properties with private setters. The setters for the priority count
 * and the summary text also announce the computed properties that read them, so the overflow badge
 * and the summary flag refresh together. A null summary leaves all values as they are.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching;

public class SearchAlertSummaryViewModel : BaseViewModel
{
    private ISearchAlertSummary _summary = null!;
    private int _numOfParsedResults;
    private int _numOfUnparsedResults;
    private int _totalNumOfResults;
    private int _numOfPriorityAlerts;
    private SearchAlertLevel _alertLevel;
    private string _priorityAlertSummary = null!;
    private bool _hasError;
    private string _errorTitle = null!;
    private string _errorSummary = null!;
    private IEnumerable<SearchAlert> _alerts = null!;

    public bool HasAlertSummary => !string.IsNullOrEmpty(PriorityAlertSummary);
    public bool IsPriorityOverflowVisible => NumOfPriorityAlerts > 1;
    /// <summary>
    /// One priority alert is shown on its own, so the overflow is the remainder: three priority
    /// alerts give an overflow of 2.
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
        private set =>
            SetProperty(ref _numOfUnparsedResults, value);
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
            // SetProperty reports whether the value changed, and only then are the four values
            // derived from the count announced again, since they have no setters of their own to
            // raise change events.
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
    /// With two priority alerts this reads "+1"; with exactly one it is empty, so no badge text
    /// appears.
    /// </summary>
    public string NumExtraAlerts => NumOfPriorityOverflowAlerts <= 0
        ? string.Empty
        : $"+{NumOfPriorityOverflowAlerts}";

    public SearchAlertLevel AlertLevel
    {
        get => _alertLevel;
        private set => SetProperty(ref _alertLevel, value);
    }

    /// <summary>
    /// Maps the level to a sort key: High gives 0, Low gives 1, and None or any other level gives
    /// 100.
    /// </summary>
    public int AlertOrder => AlertLevel switch
    {
        SearchAlertLevel.None => 100,
        SearchAlertLevel.High => 0,
        SearchAlertLevel.Low => 1,
        _ => 100
    };

    public string PriorityAlertSummary
    {
        get => _priorityAlertSummary;
        private set
        {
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

    /// <summary>
    /// The constructor accepts no summary; Update then does nothing until it is called again with
    /// one.
    /// </summary>
    public SearchAlertSummaryViewModel(ISearchAlertSummary summary = null!)
    {
        _summary = null!;
        Update(summary);
    }

    public void Update(ISearchAlertSummary summary)
    {
        if (summary != null)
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
            // ToList copies the alerts at update time, so later changes to the summary's sequence
            // are not seen until the next Update.
            Alerts = summary.SearchAlerts.ToList();

            // This is raised even when the count did not change, so the flag is announced on every
            // update that has a summary.
            RaisePropertyChanged(nameof(HasPriorityAlerts));
        }
    }
}
