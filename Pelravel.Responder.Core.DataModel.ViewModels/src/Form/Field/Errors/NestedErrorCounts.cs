/*
 * Sums issue counts over a field and everything nested under it, to show as a total on that field.
 * CreateCounts walks the tree. A collection field adds its own ErrorInfo counts and then recurses
 * into each child field, a primitive field adds only its own, and any other field type, or null,
 * adds nothing. The struct is read-only, so each refresh builds a new value.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors
{
    public readonly struct NestedErrorCounts
    {
        private NestedErrorCounts(int allIssues, int magicModeErrors, int errors, int incomplete, int information)
        {
            AllIssues = allIssues;
            MagicModeErrors = magicModeErrors;
            Incomplete = incomplete;
            Information = information;
            Errors = errors;
        }

        public int AllIssues { get; }
        public int MagicModeErrors { get; }
        public int Incomplete { get; }
        public int Information { get; }
        public int Errors { get; }

        public override string ToString() => $"All issues ({AllIssues}), Magic mode errors ({MagicModeErrors}), Error ({Errors}, Incomplete ({Incomplete}, Information ({Information})";

        /// <summary>
        /// All zeros. Error views that are not field views return this, so they report no nested
        /// counts.
        /// </summary>
        public static NestedErrorCounts Default => new NestedErrorCounts(0,0,0,0,0);

        public static NestedErrorCounts CreateCounts(IBaseFieldViewModel field)
        {
            int allIssues = 0;
            int magicModeErrors = 0;

            int errors = 0;
            int incomplete = 0;
            int information = 0;

            // The five counters are passed by reference through the recursion, so one set of
            // totals builds up over the whole tree. Example: a collection with one error of its
            // own and primitive children holding two and zero errors yields Errors 3.
            UpdateFieldCounts(field, ref allIssues, ref magicModeErrors, ref errors, ref incomplete, ref information);

            return new NestedErrorCounts(allIssues, magicModeErrors, errors, incomplete, information);
        }

        private static void UpdateFieldCounts(IBaseFieldViewModel field, ref int allIssues, ref int magicModeErrors, ref int errors, ref int incomplete, ref int information)
        {
            switch (field)
            {
                case IFieldCollectionViewModel collectionFieldViewModel:
                    UpdateCollectionCounts(collectionFieldViewModel, ref allIssues, ref magicModeErrors, ref errors, ref incomplete, ref information);
                    break;
                case IPrimitiveBaseFieldViewModel primitiveFieldViewModel:
                    UpdatePrimitiveCounts(primitiveFieldViewModel, ref allIssues, ref magicModeErrors, ref errors, ref incomplete, ref information);
                    break;
            }
        }

        private static void UpdateCollectionCounts(IFieldCollectionViewModel collectionViewModel, ref int allIssues, ref int magicModeErrors, ref int errors, ref int incomplete, ref int information)
        {
            UpdateErrorCounts(collectionViewModel, ref allIssues, ref magicModeErrors, ref errors, ref incomplete, ref information);

            // Children are counted after the collection itself, and a nested collection repeats
            // the same step, so any depth is covered.
            foreach (IBaseFieldViewModel field in collectionViewModel.Fields)
            {
                UpdateFieldCounts(field, ref allIssues, ref magicModeErrors, ref errors, ref incomplete, ref information);
            }
        }

        private static void UpdatePrimitiveCounts(IPrimitiveBaseFieldViewModel primitive, ref int allIssues, ref int magicModeErrors, ref int errors, ref int incomplete, ref int information)
        {
            UpdateErrorCounts(primitive, ref allIssues, ref magicModeErrors, ref errors, ref incomplete, ref information);
        }

        /// <summary>
        /// Severity counts and AllIssues come from the full issue list. MagicModeErrors comes from
        /// the magic-mode list, which stays empty while magic mode is closed.
        /// </summary>
        private static void UpdateErrorCounts(IBaseFieldViewModel primitive, ref int allIssues, ref int magicModeErrors, ref int errors, ref int incomplete, ref int information)
        {
            errors += primitive.ErrorInfo.AllIssues.ErrorCount;
            incomplete += primitive.ErrorInfo.AllIssues.IncompleteCount;
            information += primitive.ErrorInfo.AllIssues.InformationCount;

            allIssues += primitive.ErrorInfo.AllIssues.Count;
            magicModeErrors += primitive.ErrorInfo.MagicModeFilteredIssues.Count;
        }
    }
}
