/*
 * Shows a call-for-service incident record as a form, with its timeline time and display strings
 * taken from the record. Initialize must run first: it sets up the form, stores the record, and
 * subscribes to the record's ValueChanged event. That event refreshes CaseNumber and
 * IncidentNumber through the UI dispatcher. A small extension formats case numbers for display and
 * puts in a placeholder when none is set.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.App.ViewModels.Records.Properties;

namespace Pelravel.Responder.App.ViewModels.Records.IncidentRecord;

public class CallForServiceViewModel : BaseFormViewModel, IParameterizedViewModel<IEditableIncidentRecord, INavigationContext>
{
    private string _caseNumber;
    private string _incidentNumber;
    private IEditableIncidentRecord _incidentRecord;

    public CallForServiceViewModel(
        ILoggerFactory loggerFactory, 
        IUiContext context, 
        IFormActionViewModelFactory formActionViewModelFactory
    ) : base(
        loggerFactory.CreateLogger<CallForServiceViewModel>(),
        loggerFactory,
        context,
        formActionViewModelFactory
    ) {}
    
    /// <summary>
    /// Takes the local calendar date of CreatedDateTime at midnight, so items created on the same
    /// local day share a group key.
    /// </summary>
    public override DateTimeOffset? GroupedDateTime => CreatedDateTime?.Date;

    /// <summary>
    /// Uses AssignedDateTime if set, otherwise CfsDateTime, both converted to local time; it is
    /// null before Initialize stores a record, or when both times are null.
    /// </summary>
    public override DateTimeOffset? CreatedDateTime => _incidentRecord?.AssignedDateTime?.ToLocalTime() ?? _incidentRecord?.CfsDateTime?.ToLocalTime();

    public string Timestamp => CreatedDateTime?.LocalDateTime.ToTimeDisplayValue();
    
    public string CaseNumber 
    {
        get => _caseNumber;
        private set => SetProperty(ref _caseNumber, value);
    }
    
    public string IncidentNumber 
    {
        get => _incidentNumber;
        private set => SetProperty(ref _incidentNumber, value);
    }

    public void Initialize(IEditableIncidentRecord model, INavigationContext navigationContext)
    {
        InitializeForm(model.Form, navigationContext);
        // The form is set up before the record is stored and subscribed.
        IncidentRecordAdded(model);
    }

    private void IncidentRecordAdded(IEditableIncidentRecord incidentRecord)
    {
        _incidentRecord = incidentRecord;
        _incidentRecord.ValueChanged += OnFieldValueChanged;
        
        CaseNumber = _incidentRecord.CaseNumber.FormatCaseNumber();
        IncidentNumber = _incidentRecord.IncidentNumber;
    }

    private void OnFieldValueChanged(object sender, EventArgs e)
    {
        // The updates are posted to the dispatcher so the bound values change on the UI thread,
        // whichever thread raised ValueChanged.
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            CaseNumber = _incidentRecord.CaseNumber.FormatCaseNumber();
            IncidentNumber = _incidentRecord.IncidentNumber;
        });
    }

    public override void Destroy()
    {
        base.Destroy();
        
        // Only Initialize sets the record, so a view model destroyed before initialization has no
        // handler to remove.
        if (_incidentRecord is not null)
        {
            _incidentRecord.ValueChanged -= OnFieldValueChanged;
        }
    }
}

public static class CaseNumberDisplayExtensions
{
    public static string FormatCaseNumber(this string caseNumber)
    {
        // A null, empty or whitespace-only number, such as "  ", is replaced by the empty-number
        // resource, so the format string always gets text to insert.
        if (string.IsNullOrWhiteSpace(caseNumber))
        {
            caseNumber = Resources.Records_CallForServiceNumberEmpty;
        }
        
        return string.Format(Resources.Records_CallForServiceNumberTimelineFormat, caseNumber);
    }
}
