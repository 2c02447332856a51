/*
 * Contract for a selectable single-value field. The UI reads DisplayValue, or
 * ReadOnlyDisplayValue, which swaps in a localized blank placeholder, while HasFocus reports
 * whether the field's text box currently has focus.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public interface IPrimitiveBaseFieldViewModel : IBaseFieldViewModel, ISelectable
{
    /// <summary>
    /// UI facing-value of the item currently selected.
    /// </summary>
    string? DisplayValue { get; }

    /// <summary>
    /// Either the display value or a locale-dependent "blank value" when <see cref="DisplayValue" /> is blank / null.
    /// </summary>
    string? ReadOnlyDisplayValue { get; }

    /// <summary>
    /// If true, this text box has the current UI focus.
    /// </summary>
    bool HasFocus { get; }
}
