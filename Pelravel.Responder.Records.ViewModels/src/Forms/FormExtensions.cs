/*
 * Finds and selects sections among a form's navigation roots, looking inside list sections at
 * their items as well as at top-level entries. Every search except the top-level one goes through
 * FindNavigationRoot, which walks depth first and returns the first match, or null when none
 * matches. The Select methods set IsSelected on the match and change nothing when the search comes
 * back empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.ViewModels.Forms;

public static class FormExtensions
{
    /// <summary>
    /// Preference order: the section with the given id if it can be selected, then the first
    /// selectable top-level entry, then the first selectable entry anywhere, including list items.
    /// </summary>
    public static void SelectFirstSection(IReadOnlyList<IFormNavigationRoot> fields, string sectionId = null)
    {
        IFormNavigationRoot navigationRoot = null;
        if (!string.IsNullOrWhiteSpace(sectionId))
        {
            navigationRoot = FindNavigationRootBySectionId(fields, sectionId);
        }

        // Covers both an id that was not found and one found on a section that cannot be selected.
        if (navigationRoot is not { CanSelect: true })
        {
            navigationRoot = FindFirstSelectableTopLevelNavigationRoot(fields) ?? FindFirstSelectableNavigationRoot(fields);
        }

        if (navigationRoot is not null)
        {
            navigationRoot.IsSelected = true;
        }
    }

    public static void SelectFirstVisibleReadOnlySection(IReadOnlyList<IFormNavigationRoot> fields)
    {
        var navigationRoot = FindFirstVisibleReadOnlyNavigationRoot(fields);
        if (navigationRoot is not null)
        {
            navigationRoot.IsSelected = true;
        }
    }

    public static void SelectFirstVisibleEditableSection(IReadOnlyList<IFormNavigationRoot> fields)
    {
        var navigationRoot = FindFirstVisibleEditableNavigationRoot(fields);
        if (navigationRoot is not null)
        {
            navigationRoot.IsSelected = true;
        }
    }

    public static IFormNavigationRoot FindNavigationRootBySectionId(IReadOnlyList<IFormNavigationRoot> fields, string sectionId)
    {
        return FindNavigationRoot(fields, x => Equals(x.ID, sectionId));
    }

    public static IFormNavigationRoot FindFirstSelectableNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
    {
        return FindNavigationRoot(fields, x => x.CanSelect);
    }

    public static IFormNavigationRoot FindFirstVisibleReadOnlyNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
    {
        return FindNavigationRoot(fields, x => x.IsVisibleForReadOnly);
    }

    public static IFormNavigationRoot FindFirstVisibleEditableNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
    {
        return FindNavigationRoot(fields, x => x.IsVisible && x.CanSelect && x.IsEditable);
    }

    public static IFormNavigationRoot FindFirstSelectableTopLevelNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
    {
        // Checks only the top-level entries and never looks inside list sections, so a selectable
        // list section is preferred over the selectable items it contains.
        return fields.FirstOrDefault(x => x.CanSelect);
    }

    /// <summary>
    /// A list section that matches is returned itself; otherwise its items are searched before the
    /// next sibling. Example: for [A, L{L1, L2}, B] with a predicate matching L2 and B, L2 is
    /// returned.
    /// </summary>
    public static IFormNavigationRoot FindNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields, Func<IFormNavigationRoot, bool> predicate)
    {
        IFormNavigationRoot navigationRoot = null;

        var count = fields.Count;
        // The loop stops as soon as a match is found, so later entries are never tested.
        for (var i = 0; i < count && navigationRoot == null; i++)
        {
            var field = fields[i];
            if (field is ListSectionViewModel listSectionVm)
            {
                navigationRoot = !predicate(listSectionVm)
                    ? FindNavigationRoot(listSectionVm.Items, predicate)
                    : listSectionVm;
            }
            else if (predicate(field))
            {
                navigationRoot = field;
            }
        }

        return navigationRoot;
    }

    public static IForm GetFormFromField(this IField field)
    {
        // Returns null when the field's root node is not an IForm.
        return field.RootNode as IForm;
    }

    public static FormViewModel CreateTypedFormViewModel<T>(this Infrastructure.ViewModels.Context.IUiContext context, IForm form)
        where T : FormViewModel
    {
        // Creates the view model as type T through the factory and returns it as its FormViewModel
        // base.
        return context.ParameterizedViewModelFactory.CreateViewModel<T, IForm>(form) as FormViewModel;
    }
}
