/*
 * Shared names for the recall form: its localized name, the comment field's name and label, and a
 * binding that points the comment field at a JSON path.
 */
using Pelravel.Responder.App.Services.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission
{
    public static class RecallFormConfig
    {
        public const string RecallCommentFieldName = "comment";

        public static string Name => Resources.Records_Recall;

        public static string RecallCommentLabel => Resources.Records_ReasonForRecall;
        /// <summary>
        /// A new binding instance is created on every read. Its path comes out as "$.comment"
        /// through ToFieldPath.
        /// </summary>
        public static SimplePrimitiveBinding RecallCommentBinding => new()
        {
            FieldPath = ToFieldPath(RecallCommentFieldName)
        };

        private static string ToFieldPath(string fieldName)
        {
            return $"$.{fieldName}";
        }
    }
}
