/*
 * Maps the search-input mode enum onto the form-mode types, one case per name, so that search
 * fields can feed code built around form modes. Both BaseSearchInputFieldSpec.DefaultMode and
 * DynamicSearchInputModeCondition go through ToBlockingFormMode.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs
{
    public static class SearchInputModeExtensions
    {
        /// <summary>
        /// Any value outside the six listed throws. For example, (SearchInputMode)99 raises
        /// ArgumentException with the message "Unexpected SearchInputMode: 99".
        /// </summary>
        public static FormMode ToFormMode(this SearchInputMode mode)
        {
            return mode switch
            {
                SearchInputMode.Required => FormMode.Required,
                SearchInputMode.Optional => FormMode.Optional,
                SearchInputMode.ReadOnly => FormMode.ReadOnly,
                SearchInputMode.Hidden => FormMode.Hidden,
                SearchInputMode.ValueOnly => FormMode.ValueOnly,
                SearchInputMode.Removed => FormMode.Removed,
                _ => throw new ArgumentException($"Unexpected {nameof(SearchInputMode)}: {mode}"),
            };
        }

        /// <summary>
        /// Calls ToFormMode first, so it throws the same ArgumentException on an unmapped value.
        /// </summary>
        public static BlockingFormMode ToBlockingFormMode(this SearchInputMode mode)
        {
            return new BlockingFormMode(mode.ToFormMode());
        }   
    }
}
