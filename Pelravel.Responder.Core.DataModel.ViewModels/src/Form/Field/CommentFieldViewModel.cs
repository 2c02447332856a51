/*
 * Edits a comment made of text, a priority flag and an entry time, and keeps these three view
 * properties in step with the field's single Value. Setting Comments or IsPriority goes through
 * SetValueProperty, which rebuilds Value from the backing fields. LoadFromModel works the other
 * way, copying Value back into the backing fields without rebuilding it.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class CommentFieldViewModel : BasePrimitiveFieldViewModel<CommentValue?, ICommentField>
{
    private string? _comments;
    private bool _isPriority;
    private DateTimeOffset? _whenEntered;

    public CommentFieldViewModel(ICommentField commentField, ILogger<CommentFieldViewModel> logger,
        ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext) : base(commentField, logger,
        parentViewModel, formViewModelContext)
    {
    }

    public string? Comments
    {
        get => _comments;
        set => SetValueProperty(ref _comments, value);
    }

    public bool IsPriority
    {
        get => _isPriority;
        set => SetValueProperty(ref _isPriority, value);
    }

    public DateTimeOffset? WhenEntered
    {
        get => _whenEntered;
        private set => SetProperty(ref _whenEntered, value);
    }

    /// <summary>
    /// Returns false and does nothing more when the value is unchanged. Otherwise, non-empty text
    /// produces a new CommentValue, while empty or null text clears both the entry time and Value,
    /// so a blank comment is never stored.
    /// </summary>
    protected bool SetValueProperty<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
    {
        if (SetProperty(ref storage, value, propertyName))
        {
            if (!string.IsNullOrEmpty(_comments))
            {
                // The entry time is set once, on the first non-empty text, and kept through later
                // edits; for example, typing text and then toggling priority keeps the time of the
                // first keystroke.
                WhenEntered ??= Context.TimeProvider.GetLocalNow();
                Value = new CommentValue(_comments!, _isPriority, WhenEntered.Value);
            }
            else
            {
                WhenEntered = null;
                Value = null;
            }

            return true;
        }

        return false;
    }

    protected override void LoadFromModel()
    {
        base.LoadFromModel();

        if (Value != null)
        {
            var comment = Value.Value;
            // Writes the backing fields directly through SetProperty, not through the setters, so
            // loading raises change notifications without rebuilding Value or setting a new time.
            SetProperty(ref _comments, comment.Comments, nameof(Comments));
            SetProperty(ref _isPriority, comment.IsPriority, nameof(IsPriority));
            SetProperty(ref _whenEntered, comment.WhenEntered, nameof(WhenEntered));
        }
        else
        {
            SetProperty(ref _comments, null, nameof(Comments));
            SetProperty(ref _whenEntered, null, nameof(WhenEntered));
        }
    }
}
