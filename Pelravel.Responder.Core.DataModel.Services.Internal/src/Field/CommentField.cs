/*
 * Implements a form field whose value is a comment: text, a priority flag and the time it was
 * entered, each bound to its own JSON path. Loading reads all three paths and builds a
 * CommentValue only when both the text and the timestamp are present. Saving writes the three
 * paths only when a value is set, so a null value leaves the JSON untouched.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class CommentField : BaseSimpleBoundPrimitiveField<CommentValue?, ICommentFieldTypeSpec, ICommentPrimitiveBinding>,
    ICommentField
{
    public CommentField(IFieldContext context, ICommentFieldConfig fieldConfig)
        : base(context.LoggerFactory.CreateLogger<CommentField>(), context, fieldConfig, DataType.Comment)
    {
    }
    
    protected override CommentValue? GetDefaultValue()
    {
        // A new comment field starts empty; there is no configured default.
        return null;
    }

    protected override string ToDisplayString(CommentValue? value)
    {
        // A null value gives null here rather than an empty string; otherwise
        // CommentValue.ToString decides the text.
        return value?.ToString();
    }

    protected override CommentValue? GetLoadedValue(JToken root, ICommentPrimitiveBinding binding)
    {
        string? comments = LoadString(root, binding.FieldPath);
        bool? isPriority = LoadBoolean(root, binding.IsPriorityPath);
        DateTimeOffset? whenEntered = LoadTimestamp(root, binding.WhenEnteredPath);
        // Missing text or a missing timestamp discards the whole comment, but a missing priority
        // does not: text "x" with a timestamp and no priority loads as a non-priority comment.
        if (comments == null || whenEntered == null)
        {
            return null;
        }

        return new CommentValue(comments, isPriority ?? false, whenEntered.Value);
    }

    protected override void SaveValue(JToken root, ICommentPrimitiveBinding binding)
    {
        // A null value writes nothing, so earlier content at the three paths is neither
        // overwritten nor cleared.
        if (Value != null)
        {
            var value = Value.Value;
            SaveString(root, binding.FieldPath, value.Comments);
            SaveBoolean(root, binding.IsPriorityPath, value.IsPriority);
            SaveTimestamp(root, binding.WhenEnteredPath, value.WhenEntered);
        }
    }
}
