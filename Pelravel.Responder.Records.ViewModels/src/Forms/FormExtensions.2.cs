using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Records.ViewModels.Forms;

public static class FormExtensions
{
	/// <summary>
	/// Selects first section if exists. Otherwise, first top level field.
	/// </summary>
	/// <param name="sectionId">if a section id is provided, it will be selected if possible</param>
	public static void SelectFirstSection(IReadOnlyList<IFormNavigationRoot> fields, string sectionId = null)
	{
		var section = !string.IsNullOrWhiteSpace(sectionId) ? FindNavigationRootBySectionId(fields, sectionId) : null;
		if (section is not { CanSelect: true })
		{
			section = FindFirstSelectableTopLevelNavigationRoot(fields) ?? FindFirstSelectableNavigationRoot(fields);
		}
		if (section != null)
		{
			section.IsSelected = true;
		}
	}

	/// <summary>
	/// Selects the first section or field that is visible for read only, if one exists.
	/// </summary>
	public static void SelectFirstVisibleReadOnlySection(IReadOnlyList<IFormNavigationRoot> fields)
	{
		var section = FindFirstVisibleReadOnlyNavigationRoot(fields);
		if (section != null)
		{
			section.IsSelected = true;
		}
	}

	/// <summary>
	/// Selects the first visible, selectable and editable section or field, if one exists.
	/// </summary>
	public static void SelectFirstVisibleEditableSection(IReadOnlyList<IFormNavigationRoot> fields)
	{
		var section = FindFirstVisibleEditableNavigationRoot(fields);
		if (section != null)
		{
			section.IsSelected = true;
		}
	}

	/// <summary>
	/// Finds the first element that has the provided ID
	/// </summary>
	public static IFormNavigationRoot FindNavigationRootBySectionId(IReadOnlyList<IFormNavigationRoot> fields, string sectionId)
	{
		return FindNavigationRoot(fields, x => Equals(x.ID, sectionId));
	}

	/// <summary>
	/// Finds the first section or field that can be navigated to and can be interacted with from amongst the fields
	/// </summary>
	public static IFormNavigationRoot FindFirstSelectableNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
	{
		return FindNavigationRoot(fields, x => x.CanSelect);
	}

	/// <summary>
	/// Finds the first section or field that is visible for read only from amongst the fields
	/// </summary>
	public static IFormNavigationRoot FindFirstVisibleReadOnlyNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
	{
		return FindNavigationRoot(fields, x => x.IsVisibleForReadOnly);
	}

	/// <summary>
	/// Finds the first section or field that is visible for edit and can be interacted with from amongst the fields
	/// </summary>
	public static IFormNavigationRoot FindFirstVisibleEditableNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
	{
		return FindNavigationRoot(fields, x => x.IsVisible && x.CanSelect && x.IsEditable);
	}

	/// <summary>
	/// Finds the first top level element that can be selected from amongst the fields
	/// </summary>
	public static IFormNavigationRoot FindFirstSelectableTopLevelNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields)
	{
		return fields.FirstOrDefault(x => x.CanSelect);
	}

	/// <summary>
	/// Finds the element that fits the provided predicate in the list of selectable element view models
	/// </summary>
	public static IFormNavigationRoot FindNavigationRoot(IReadOnlyList<IFormNavigationRoot> fields, Func<IFormNavigationRoot, bool> predicate)
	{
		IFormNavigationRoot returnValue = null;
		var size = fields.Count;
		for (int i = 0; i < size && returnValue == null; i++)
		{
			var field = fields[i];
			if (field is ListSectionViewModel listSection)
			{
				returnValue = predicate(listSection) ? listSection : FindNavigationRoot(listSection.Items, predicate);
			}
			else if (predicate(field))
			{
				returnValue = field;
			}
		}

		return returnValue;
	}

	public static IForm GetFormFromField(this IField field)
	{
		return (field.RootNode is IForm form) ? form : null;
	}

	public static FormViewModel CreateTypedFormViewModel<T>(this IUiContext context, IForm form) where T : FormViewModel
	{
		return (FormViewModel)context.ParameterizedViewModelFactory.CreateViewModel<T, IForm>(form);
	}
}
