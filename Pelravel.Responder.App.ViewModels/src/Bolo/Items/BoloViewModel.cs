/*
 * Presents one BOLO as a bindable list item: its reference, start time, state, title, narrative,
 * subject counts and summary photos. Initialize stores the model, subscribes to its
 * ContentsChanged event and copies the values across. Each later change copies them again on the
 * UI dispatcher. Destroy unsubscribes, so callers must pair it with Initialize to release the
 * model's reference to this view model.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Windows.Input;
using Pelravel.Responder.App.Services.Bolo.Logging;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.ViewModels.Bolo.Filtering;
using Pelravel.Responder.App.ViewModels.Bolo.Media;
using Pelravel.Responder.App.ViewModels.Bolo.Navigation;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Bolo.Items;

public class BoloViewModel : BaseLoggingViewModel,
    IParameterizedViewModel<IBolo, IBoloSearchFilter>,
    IDestructible
{
    private IBolo _bolo;
    /// <summary>
    /// Created on first access of OpenCommand and reused after that.
    /// </summary>
    private AsyncLoggingActionCommand _openCommand;

    public BoloViewModel(
        ILogger<BoloViewModel> logger,
        IUiContext uiContext)
        : base(logger, uiContext)
    {
    }

    public IBoloSearchFilter Filter
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public string Id
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public string RefNo
    {
        get;
        private set => SetProperty(ref field, value);
    }

    /// <summary>
    /// Holds preformatted display text, not a date value.
    /// </summary>
    public string StartDateTime
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public BoloState State
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public string Title
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public string Narrative
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public DateTimeOffset? UpdatedDateTime
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public BoloSubjectCollection Subjects
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public IReadOnlyCollection<BoloPhotoViewModel> PhotoAttachments
    {
        get;
        private set => SetProperty(ref field, value);
    }

    public IBolo Bolo => _bolo;

    public ICommand OpenCommand =>
        _openCommand ??= CreateCommand(UserAction.BoloOpen, OpenBoloAsync)
            .WithAdditionalScopes(s =>
            {
                // Adds the current BOLO to the logging scope when the command runs.
                s.Bolo(_bolo);
            });

    /// <summary>
    /// Must run before any other member, because _bolo stays null until it does.
    /// </summary>
    public void Initialize(IBolo model, IBoloSearchFilter filter)
    {
        _bolo = model;

        _bolo.ContentsChanged += OnBoloContentsChanged;

        Filter = filter;

        UpdateValues();
    }

    private void OnBoloContentsChanged(object? sender, EventArgs e)
    {
        // Marshals the refresh onto the UI dispatcher, since the event may be raised on another
        // thread. The returned task is discarded, so this handler does not wait for the refresh.
        _ = _uiContext.DispatchService.InvokeAsync(UpdateValues);
    }

    private void UpdateValues()
    {
        Id = _bolo.Id;
        RefNo = _bolo.BoloRef;
        StartDateTime = DateParsing.ToTimestampDisplayValue(_bolo.StartDateTime);
        State = new BoloState(_bolo);
        Title = _bolo.Title;
        Narrative = _bolo.Narrative;
        // A new collection is built on every refresh because BoloSubjectCollection caches its
        // counts after the first read.
        Subjects = new BoloSubjectCollection(_bolo.Subjects);
        // ToList forces the lazy photo ordering and view model creation to run once, here, and not
        // every time the view enumerates the property.
        PhotoAttachments = _uiContext.CreateBoloPhotoViewModels(_bolo, _bolo.GetSummaryPhotoAttachments()).ToList();
        UpdatedDateTime = _bolo.UpdatedDateTime;
    }

    private async Task OpenBoloAsync()
    {
        await _uiContext.NavigationService.NavigateBoloExpandedViewAsync(_bolo);
    }

    public void Destroy()
    {
        _bolo.ContentsChanged -= OnBoloContentsChanged;
    }
}
