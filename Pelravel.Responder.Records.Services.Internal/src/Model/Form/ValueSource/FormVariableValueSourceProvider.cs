/*
 * Resolves form-level variable names to value sources taken from the form's internal metadata. It
 * does so only when the start node's root is an IFormInternal; otherwise, and for any name not
 * listed, it returns null. Timestamp variables return the shared metadata sources themselves. Each
 * date or time variable instead gets a new ConvertingFormVariableValueSource on every call, which
 * wraps the matching timestamp source and reduces it to a local date or time.
 */
using Pelravel.Responder.Core.DataModel.Common.Util;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

// ReSharper disable StringLiteralTypo

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.ValueSource;

public class FormVariableValueSourceProvider : IVariableValueSourceProvider
{
    public IValueSource CreateVariableValueSource(INode startNode, IVariableExpression variableExpression,
        IValueSourceFactory factory)
    {
        // The lookup uses the root node, so every node within the same form resolves to the same
        // metadata.
        if (startNode.RootNode is IFormInternal form)
        {
            // Names must match exactly, including case and the leading "$". For "$formIssueDate",
            // a null issue offset passes through the "?." in the converter and becomes a null
            // DateOnly. Each date or time wrapper created here stays subscribed to its metadata
            // source's change event until it is disposed.
            return variableExpression.VariableName switch
            {
                "$formState" => form.InternalFormMetaData.FormStateValueSource,
                "$formCreateLocation" => form.InternalFormMetaData.CreationLocationValueSource,
                "$formCreateAddress" => form.InternalFormMetaData.CreationAddressValueSource,
                "$formCreateTimestamp" => form.InternalFormMetaData.CreationDateTimeOffsetValueSource,
                "$formCreateDate" => new ConvertingFormVariableValueSource<DateTimeOffset?, DateOnly?>(
                    form.InternalFormMetaData.CreationDateTimeOffsetValueSource, DataType.Date, offset =>
                        offset?.ToLocalDateOnly(), LiteralFormatter.PrintDate),
                "$formCreateTime" => new ConvertingFormVariableValueSource<DateTimeOffset?, TimeOnly?>(
                    form.InternalFormMetaData.CreationDateTimeOffsetValueSource, DataType.Time, offset =>
                        offset?.ToLocalTimeOnly(), LiteralFormatter.PrintTime),
                "$formIssueTimestamp" => form.InternalFormMetaData.IssueDateTimeOffsetValueSource,
                "$formIssueDate" => new ConvertingFormVariableValueSource<DateTimeOffset?, DateOnly?>(
                    form.InternalFormMetaData.IssueDateTimeOffsetValueSource, DataType.Date, offset =>
                        offset?.ToLocalDateOnly(), LiteralFormatter.PrintDate),
                "$formIssueTime" => new ConvertingFormVariableValueSource<DateTimeOffset?, TimeOnly?>(
                    form.InternalFormMetaData.IssueDateTimeOffsetValueSource, DataType.Time, offset =>
                        offset?.ToLocalTimeOnly(), LiteralFormatter.PrintTime),
                "$formCompleteTimestamp" => form.InternalFormMetaData.CompleteDateTimeOffsetValueSource,
                "$formCompleteDate" => new ConvertingFormVariableValueSource<DateTimeOffset?, DateOnly?>(
                    form.InternalFormMetaData.CompleteDateTimeOffsetValueSource, DataType.Date, offset =>
                        offset?.ToLocalDateOnly(), LiteralFormatter.PrintDate),
                "$formCompleteTime" => new ConvertingFormVariableValueSource<DateTimeOffset?, TimeOnly?>(
                    form.InternalFormMetaData.CompleteDateTimeOffsetValueSource, DataType.Time, offset =>
                        offset?.ToLocalTimeOnly(), LiteralFormatter.PrintTime),
                _ => null
            };
        }

        // A root that is not an IFormInternal gives the same null result as an unknown variable
        // name.
        return null;
    }
}
