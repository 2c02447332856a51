/*
 * Presents a record section. Its label and title follow one dynamic label, its subtitle follows a
 * second, and a compound field separator drives separator visibility. The constructor subscribes
 * to both labels' ValueChanged events and to the separator's IsVisible change. Destroy removes
 * those same subscriptions before tearing down the separator, the optional workflow and the base
 * class, so each instance must be destroyed to release the handlers. Label changes are re-raised
 * as property notifications through the UI dispatch service.
 */
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
  public class RecordSectionViewModel : FieldCollectionViewModel<IRecordSection>, IRecordSectionViewModel
  {
    private readonly IDynamicLabel _title;
    private readonly IDynamicLabel _subtitle;
    /// <summary>
    /// Built over the section's field, and changes to its IsVisible are re-raised as
    /// IsSeparatorVisible.
    /// </summary>
    private readonly CompoundFieldSeparator _separator;

    public RecordSectionViewModel(IRecordSection section, ICompositeNodeViewModel parentVm, IFormViewModelContext context, IVictimReceiptWorkflowViewModel victimReceiptWorkflow = null) : base(section, parentVm, context)
    {
      _title = section.Title;
      _subtitle = section.Subtitle;

      _separator = new CompoundFieldSeparator(Field);
      _separator.RegisterPropertyChangeEvent(nameof(_separator.IsVisible), IsVisibleChanged);

      VictimReceiptWorkflow = victimReceiptWorkflow;
      VictimReceiptWorkflow?.Initialise(section);

      // The section's title or subtitle may be null, and these null checks must match the ones in
      // Destroy.
      if (_title is not null) _title.ValueChanged += TitleOnValueChanged;
      if (_subtitle is not null) _subtitle.ValueChanged += SubtitleOnValueChanged;
    }

    public IVictimReceiptWorkflowViewModel VictimReceiptWorkflow { get; }

    /// <summary>
    /// Puts the error info first, ahead of all the base content.
    /// </summary>
    public override IEnumerable<IFormContentViewModel> DisplayableContent
    {
      get
      {
        yield return ErrorInfo;
        foreach (var fm in base.DisplayableContent) yield return fm;
      }
    }

    /// <summary>
    /// A missing or empty title falls back to the base label, so a title whose Value is "" still
    /// shows base.Label.
    /// </summary>
    public override string Label => string.IsNullOrEmpty(_title?.Value) ? base.Label : _title.Value;

    public string Title => _title?.Value;

    public string Subtitle => _subtitle?.Value;

    private void TitleOnValueChanged(object sender, System.EventArgs e)
    {
      // Label is derived from the title, so both notifications are raised, and each is queued
      // through the dispatch service rather than raised inline.
      Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Title)));
      Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Label)));
    }

    private void SubtitleOnValueChanged(object sender, System.EventArgs e)
    {
      Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Subtitle)));
    }

    /// <summary>
    /// Follows the same rule as list sections, passing IRecordSection as the type argument for the
    /// errors check.
    /// </summary>
    public override bool IsVisibleForReadOnly
    {
      get
      {
        if (IsVisible)
        {
          if (!Context.ReadOnlyFormConfig.ShowEmptySections &&
              !Fields.Any(x => x.IsVisibleForReadOnly))
          {
            return Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors<IRecordSection>(this);
          }

          return true;
        }

        return false;
      }
    }

    public bool IsSeparatorVisible => _separator.IsVisible;

    private void IsVisibleChanged(object sender, PropertyChangedEventArgs e)
    {
      RaisePropertyChanged(nameof(IsSeparatorVisible));
    }

    public override void Destroy()
    {
      // Unsubscribing before the separator is destroyed keeps its change events from reaching this
      // instance during teardown.
      _separator.RemovePropertyChangeEvent(nameof(_separator.IsVisible), IsVisibleChanged);
      _separator.Destroy();
      
      if (_title is not null) _title.ValueChanged -= TitleOnValueChanged;
      if (_subtitle is not null) _subtitle.ValueChanged -= SubtitleOnValueChanged;
      VictimReceiptWorkflow?.Destroy();

      // Base teardown runs last, after this class has released everything it subscribed to.
      base.Destroy();
    }
  }
}
