/*
 * Maps a form variable name to the value source that feeds it, so that expressions can read a
 * form's own lifecycle data. The data comes from the root form's internal metadata: its state, its
 * creation location and address, and its create, issue and complete timestamps. Timestamp
 * variables return the metadata's existing sources. Date and time variables wrap the same
 * timestamp source in a converter that turns the offset into a local date or time and prints it
 * with the matching formatter. Any name not in the table, or a start node whose root is not an
 * internal form, gets null.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.ValueSource
{
    public class FormVariableValueSourceProvider : IVariableValueSourceProvider
    {
        public IValueSource? CreateVariableValueSource(INode startNode, IVariableExpression variableExpression, IValueSourceFactory factory)
        {
            
            // Variables resolve against the root node, so a variable used anywhere inside a form's
            // node tree reads the metadata of the form as a whole.
            if (startNode.RootNode is IFormInternal form)
            {
                // The match is exact and case-sensitive. For example, "$formCreateDate" resolves,
                // but "$FormCreateDate" or "$formCreated" fall through to null.
                var preExistingValueSource = variableExpression.VariableName switch
                {
                    "$formState" => (IValueSource)form.InternalFormMetaData.FormStateValueSource,

                    "$formCreateLocation" => form.InternalFormMetaData.CreationLocationValueSource,
                    "$formCreateAddress" => form.InternalFormMetaData.CreationAddressValueSource,
                    
                    "$formCreateTimestamp" => form.InternalFormMetaData.CreationDateTimeOffsetValueSource,
                    "$formCreateDate" => new ConvertingFormVariableValueSource<DateTimeOffset?, DateOnly?>(form.InternalFormMetaData.CreationDateTimeOffsetValueSource,
                        DataType.Date,
                        offset => offset?.ToLocalDateOnly(),
                        LiteralFormatter.PrintDate),
                    "$formCreateTime" =>  new ConvertingFormVariableValueSource<DateTimeOffset?, TimeOnly?>(form.InternalFormMetaData.CreationDateTimeOffsetValueSource,
                        DataType.Time,
                        offset => offset?.ToLocalTimeOnly(),
                        LiteralFormatter.PrintTime),

                    "$formIssueTimestamp" => form.InternalFormMetaData.IssueDateTimeOffsetValueSource,
                    "$formIssueDate" => new ConvertingFormVariableValueSource<DateTimeOffset?, DateOnly?>(form.InternalFormMetaData.IssueDateTimeOffsetValueSource,
                        DataType.Date,
                        offset => offset?.ToLocalDateOnly(),
                        LiteralFormatter.PrintDate),
                    "$formIssueTime" => new ConvertingFormVariableValueSource<DateTimeOffset?, TimeOnly?>(form.InternalFormMetaData.IssueDateTimeOffsetValueSource,
                        DataType.Time,
                        offset => offset?.ToLocalTimeOnly(),
                        LiteralFormatter.PrintTime),

                    "$formCompleteTimestamp" => form.InternalFormMetaData.CompleteDateTimeOffsetValueSource,
                    "$formCompleteDate" => new ConvertingFormVariableValueSource<DateTimeOffset?, DateOnly?>(form.InternalFormMetaData.CompleteDateTimeOffsetValueSource,
                        DataType.Date,
                        offset => offset?.ToLocalDateOnly(),
                        LiteralFormatter.PrintDate),
                    "$formCompleteTime" => new ConvertingFormVariableValueSource<DateTimeOffset?, TimeOnly?>(form.InternalFormMetaData.CompleteDateTimeOffsetValueSource,
                        DataType.Time,
                        offset => offset?.ToLocalTimeOnly(),
                        LiteralFormatter.PrintTime),
                    _ => null
                };

                // Null here means the name is not one of the listed form variables.
                return preExistingValueSource;
            }

            // Nodes whose root is not an IFormInternal have no form metadata, so this provider
            // offers no source for them.
            return null;
        }
    }
}
