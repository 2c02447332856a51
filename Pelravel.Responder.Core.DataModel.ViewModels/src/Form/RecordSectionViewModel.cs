/*
 * Presents a record section: its fields, a title and subtitle that can change while open, a
 * separator whose visibility is tracked, an optional victim-receipt workflow and a presence
 * tracker. Value changes on the title and subtitle labels are forwarded through the UI dispatcher
 * as property notifications. Every subscription made in the constructor is undone in Destroy,
 * which releases this class's resources before calling the base.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

using Decorators;
using Entity;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Text;

public class RecordSectionViewModel : FieldCollectionViewModel<IRecordSection>, IRecordSectionViewModel, IHasFieldSeparator
{
    private readonly IDynamicLabel _title;
    private readonly IDynamicLabel _subtitle;
    private readonly CompoundFieldSeparator _separator;

    public RecordSectionViewModel(IRecordSection section, ILogger<RecordSectionViewModel> logger, ICompositeNodeViewModel parentVm, IFormViewModelContext context,
        IVictimReceiptWorkflowViewModel victimReceiptWorkflow = null)
        : base(section, logger, parentVm, context)
    {
        _title = section.Title;
        _subtitle = section.Subtitle;
        _separator = new CompoundFieldSeparator(Field);
        // Separator visibility changes are relayed as IsSeparatorVisible so bindings refresh when
        // the separator shows or hides.
        _separator.RegisterPropertyChangeEvent(nameof(IsVisible), IsVisibleChanged);

        VictimReceiptWorkflow = victimReceiptWorkflow;
        // The workflow is optional; the factory supplies one only for certain master entity kinds.
        VictimReceiptWorkflow?.Initialise(section);

        var formElement = PresenceFormElement.ForSection(parentVm.ID, section.Name, section.Label.Value);
        PresenceInfo = new PresenceInfoViewModel(context, formElement);

        if (_title is not null)
        {
            _title.ValueChanged += TitleOnValueChanged;
        }

        if (_subtitle is not null)
        {
            _subtitle.ValueChanged += SubtitleOnValueChanged;
        }
    }

    public PresenceInfoViewModel PresenceInfo { get; }

    public virtual bool ContainsOnlyRichText => Fields.Count == 1 && Fields[0] is RichTextFieldViewModel;

    public IVictimReceiptWorkflowViewModel VictimReceiptWorkflow { get; }

    public override IEnumerable<IFormContentViewModel> DisplayableContent
    {
        get
        {
            // The error summary always comes first, ahead of everything the base class yields.
            yield return ErrorInfo;
            foreach (var displayableContent in base.DisplayableContent)
            {
                yield return displayableContent;
            }
        }
    }

    /// <summary>
    /// A non-empty title replaces the base label; a null or empty title falls back to it.
    /// </summary>
    public override string Label => !string.IsNullOrEmpty(_title?.Value) ? _title.Value : base.Label;

    public string Title => _title?.Value;
    public string Subtitle => _subtitle?.Value;

    public override bool IsVisibleForReadOnly
    {
        get
        {
            if (IsVisible)
            {
                if (!Context.ReadOnlyFormConfig.ShowEmptySections)
                {
                    // Same rule as the list section: with empty sections hidden, it shows only if
                    // some field is visible read-only or the configuration shows it for its
                    // errors.
                    return Fields.Any(x => x.IsVisibleForReadOnly) || Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors<IRecordSection>(this);
                }
                return true;
            }
            return false;
        }
    }

    public bool IsSeparatorVisible => _separator.IsVisible;

    private void TitleOnValueChanged(object sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Title)));
        // Label depends on the title, so both are raised whenever the title's value changes.
        Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Label)));
    }

    private void SubtitleOnValueChanged(object sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Subtitle)));
    }

    private void IsVisibleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(IsSeparatorVisible));
    }

    public override void Destroy()
    {
        _separator.RemovePropertyChangeEvent(nameof(IsVisible), IsVisibleChanged);
        _separator.Destroy();
        if (_title is not null)
        {
            _title.ValueChanged -= TitleOnValueChanged;
        }

        if (_subtitle is not null)
        {
            _subtitle.ValueChanged -= SubtitleOnValueChanged;
        }
        VictimReceiptWorkflow?.Destroy();

        PresenceInfo.Destroy();

        base.Destroy();
    }
}
