/*
 * Turns code-table entries into CodeViewModel items for choice and suggesting-text fields, and
 * picks how a choice list is laid out.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data
{
    public static class CodeExtensions
    {
        /// <summary>
        /// Labels are passed as lambdas over the field, so CodeViewModel.SetStrings rereads the
        /// field's current display settings. The group is null unless the field is categorized, and
        /// a null code gives null.
        /// </summary>
        public static CodeViewModel ToCodeViewModel(this Code code, IChoiceFieldShared choiceField)
        {
            if (code == null)
            {
                return null;
            }

            return new CodeViewModel
            (
                code, 
                () => code.GetPrimaryDisplayValue(choiceField.PrimaryDisplay), 
                () => code.GetDisplayValue(choiceField.SecondaryDisplay),
                () => choiceField.IsCategorized ? code.GetDisplayValue(choiceField.Category) : null
            );
        }

        public static CodeViewModel ToCodeViewModel(this Code code, ISuggestingTextField suggestingTextField)
        {
            if (code == null)
            {
                return null;
            }

            // Suggesting-text entries never get a secondary label, and their group always comes
            // from the Category setting.
            return new CodeViewModel
                (
                 code,
                 () => code.GetDisplayValue(suggestingTextField.Select),
                 () => null,
                 () => code.GetDisplayValue(suggestingTextField.Category)
                );
        }

        /// <summary>
        /// Example: displayCount 2 with every code simple returns the variant whose value is 2. A
        /// null code list, or any code with a group or secondary label, gives Multiple. An empty
        /// list counts as all simple.
        /// </summary>
        public static ChoiceFieldVariant CalculateChoiceFieldVariant(int displayCount, ObservableCollection<CodeViewModel> codes)
        {
            // If they set the display at 4 or more, or they have left the display blank
            if (displayCount >= 4 || displayCount == 0 || !codes.AreAllSimpleCodes())
            {
                return ChoiceFieldVariant.Multiple;
            }

            return (ChoiceFieldVariant)displayCount;
        }

        public static bool AreAllSimpleCodes(this IEnumerable<CodeViewModel> codes) => codes?.All(x => x.IsSimpleCode()) == true;
    }
}
