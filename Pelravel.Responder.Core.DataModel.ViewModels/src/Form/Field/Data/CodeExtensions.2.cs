/*
 * Builds CodeViewModel instances from codes, giving each one lazy label lookups chosen by the kind
 * of field that owns the code. It also picks a choice layout variant from the display count.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

public static class CodeExtensions
{
    public static CodeViewModel ToCodeViewModel(this Code code, IChoiceFieldShared choiceField)
    {
        if (code is null) return null;

        // Each lambda reads the field's display settings when it is called, not when the view
        // model is built.
        return new CodeViewModel(
            code,
            () => code.GetPrimaryDisplayValue(choiceField.PrimaryDisplay),
            () => code.GetDisplayValue(choiceField.SecondaryDisplay),
            () => choiceField.IsCategorized ? code.GetDisplayValue(choiceField.Category) : null
        );
    }

    public static CodeViewModel ToCodeViewModel(this Code code, ISuggestingTextField suggestingTextField)
    {
        if (code is null) return null;

        return new CodeViewModel(
            code,
            () => code.GetDisplayValue(suggestingTextField.Select)
            , () => null
            , () => code.GetDisplayValue(suggestingTextField.Category)
        );
    }

    /// <summary>
    /// Calculates the choice field layout variant to use.  If less 
    /// than 4 is to be displayed it will use the respective variant,
    /// otherwise it will use the multiple variant.
    /// </summary>
    public static ChoiceFieldVariant CalculateChoiceFieldVariant(int displayCount, ObservableCollection<CodeViewModel> codes)
    {
        // For example, a count of 2 with all simple codes casts straight to variant value 2, while
        // a count of 4, a count of 0, a null collection or any non-simple code gives Multiple.
        if (displayCount is < 4 and not 0 && codes.AreAllSimpleCodes())
            return (ChoiceFieldVariant)displayCount;
        return ChoiceFieldVariant.Multiple;
    }

    /// <summary>
    /// Null gives false, but an empty collection gives true because All holds vacuously.
    /// </summary>
    public static bool AreAllSimpleCodes(this IEnumerable<CodeViewModel> codes) =>
        codes != null && codes.All(x => x.IsSimpleCode());
}
