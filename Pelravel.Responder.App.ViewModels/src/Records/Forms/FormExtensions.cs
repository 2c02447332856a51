/*
 * Chooses which navigation root of a form to mark as selected. It searches the top-level roots in
 * order and descends into list sections, whose Items can hold further roots. Every Select method
 * calls one of the Find methods and sets IsSelected on the result, and nothing is selected when no
 * root matches. Two small helpers also get the form from a field and build a typed form view model
 * through the UI context's factory.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public static class FormExtensions
{
    /// <summary>
    /// The order of preference is a selectable root whose ID matches sectionId, then the first
    /// selectable top-level root, then the first selectable root found anywhere, including inside
    /// list sections. For example, with [A not selectable, list L not selectable holding selectable
    /// B], the top-level search finds nothing and the deep search returns B. A null or whitespace
    /// sectionId skips the ID lookup.
    /// </summary>
    public static void SelectFirstSection(this IReadOnlyList<IFormNavigationRoot> fields, string? sectionId = null)
    {
        // Look for the section with the specified id, otherwise default to select first selectable section
        IFormNavigationRoot? root =
            !string.IsNullOrWhiteSpace(sectionId)
                ? FindNavigationRootBySectionId(fields, sectionId)
                : null;

        // Root may be present but not selectable (due to incidents), default to next selectable root
        if (root == null || !root.CanSelect)
        {
            root = FindFirstSelectableTopLevelNavigationRoot(fields) ?? FindFirstSelectableNavigationRoot(fields);
        }

        // This only sets IsSelected; it never clears the selection on other roots.
        if (root != null)
        {
            root.IsSelected = true;
        }
    }

    public static void SelectFirstVisibleReadOnlySection(this IReadOnlyList<IFormNavigationRoot> fields)
    {
        IFormNavigationRoot? root = FindFirstVisibleReadOnlyNavigationRoot(fields);

        if (root != null)
        {
            root.IsSelected = true;
        }
    }

    public static void SelectFirstVisibleEditableSection(this IReadOnlyList<IFormNavigationRoot> fields)
    {
        IFormNavigationRoot? root = FindFirstVisibleEditableNavigationRoot(fields);

        if (root != null)
        {
            root.IsSelected = true;
        }
    }

    /// <summary>
    /// Uses object.Equals, so a string ID must match sectionId exactly, including case.
    /// </summary>
    public static IFormNavigationRoot? FindNavigationRootBySectionId(this IReadOnlyList<IFormNavigationRoot> fields, string sectionId)
        => FindNavigationRoot(fields, x => Equals(x.ID, sectionId));

    public static IFormNavigationRoot? FindFirstSelectableNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
        => FindNavigationRoot(fields, x => x.CanSelect);

    public static IFormNavigationRoot? FindFirstVisibleReadOnlyNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
        => FindNavigationRoot(fields, x => x.IsVisibleForReadOnly);

    /// <summary>
    /// All three flags must hold, unlike the read-only variant, which checks IsVisibleForReadOnly
    /// alone.
    /// </summary>
    public static IFormNavigationRoot? FindFirstVisibleEditableNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
        => FindNavigationRoot(fields, x => x.IsVisible && x.CanSelect && x.IsEditable);

    public static IFormNavigationRoot? FindFirstSelectableTopLevelNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
        => fields.FirstOrDefault(x => x.CanSelect);

    /// <summary>
    /// Searches depth-first in list order. A list section is tested itself before its Items are
    /// searched, and the loop condition stops at the first match. An empty list returns null.
    /// </summary>
    public static IFormNavigationRoot? FindNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields, Func<IFormNavigationRoot, bool> predicate)
    {
        IFormNavigationRoot? root = null;
        int count = fields.Count;

        for (int i = 0; i < count && root == null; i++)
        {
            IFormNavigationRoot field = fields[i];

            // Interior list fields can be part of the root view model set,
            // unlike in linear views where we would search within each root's selected content view model
            if (field is ListSectionViewModel listField)
            {
                root = !predicate(listField)
                    ? FindNavigationRoot(listField.Items, predicate)
                    : listField;
            }
            else if (predicate(field))
            {
                root = field;
            }
        }

        return root;
    }

    // Requires an Agency Form
    public static IForm? GetFormFromField(this IField field)
        => field.RootNode as IForm;

    /// <summary>
    /// T picks the concrete view model type the factory creates. The form and navigationContext are
    /// passed as its parameters, and the result is returned as the FormViewModel base type.
    /// </summary>
    public static FormViewModel CreateTypedFormViewModel<T>(this IUiContext context, IForm form, INavigationContext navigationContext)
        where T : FormViewModel
        => context.ParameterizedViewModelFactory.CreateViewModel<T, IForm, INavigationContext>(form, navigationContext);
}
