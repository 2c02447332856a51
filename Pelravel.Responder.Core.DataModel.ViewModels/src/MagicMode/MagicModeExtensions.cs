/*
 * Moves through validation issues in a fixed order for guided completion: form-level issues, then
 * the issues of each field in depth-first pre-order over the section and field tree, wrapping
 * around at either end. The public FindNextIssue and FindPreviousIssue first step within the
 * current issue's own list. Then they jump to the nearest field whose filtered issues are
 * non-empty, and finally wrap to the form's first or last issue. Field walking relies only on
 * Parent links and each composite's Fields list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicData;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode
{
	public static class MagicModeExtensions
	{
		/// <summary>
		/// Walks up Parent links and returns the node itself if it is a section. A field outside
		/// any section yields null once the chain runs out.
		/// </summary>
		public static IBaseFieldViewModel? FindParentSection(this IBaseFieldViewModel? value)
		{
			if (value is null)
				return null;
			
			if (value is ISectionViewModel)
				return value;

			return value.Parent.FindParentSection(); // Recursively searches until it finds the section.
		}
		
		/// <summary>
		/// Continues the upward search from a composite node, and a null parent at the top ends it
		/// with null.
		/// </summary>
		public static IBaseFieldViewModel? FindParentSection(this ICompositeNodeViewModel? value)
		{
			if (value is null)
				return null;
			
			return value as ISectionViewModel ?? value.Parent.FindParentSection(); // Recursively searches until it finds the section.
		}
		
		/// <summary>
		/// Finds the previous issue in the current parents item.
		/// If the issue found was the top,
		/// then it will look at the previous field's last error.
		/// If is also the top, it will go to the previous form error if exists,
		/// and then to the forms last issue last issue - an ideal loop.
		/// </summary>
		public static IssueViewModel? FindPreviousIssue(this ICompositeNodeViewModel form, IssueViewModel? currentIssue, IBaseFieldViewModel? currentField)
		{
			// With neither a current issue nor a current field, navigation starts at the first
			// issue, even when moving backward.
			if (currentField is null && currentIssue is null)
				return form.FindFirstIssue();
			
			// Three fallbacks in order: the previous issue in the same list; else the last issue
			// of the nearest earlier field with issues, or the form's last field issue when there
			// is no current field; else wrap to the form's last issue. For example, at the first
			// issue of field B, where the earlier field A has issues [a1, a2], the result is a2.
			return currentIssue?.Parent.MagicModeFilteredIssues.FindPrevIssue(currentIssue)
			       ?? (currentField is not null ? form.FindPreviousFieldIssue(currentField) : form.FindLastFieldIssue())
			       ?? form.FindLastIssue();
		}

		/// <summary>
		/// Finds the forms last issue.
		/// First check if the form has any errors if not it will search for the errors in the fields.
		/// </summary>
		public static IssueViewModel? FindLastIssue(this ICompositeNodeViewModel form)
		{
			// Prefers the form's own last issue and searches the field tree only when the form has
			// none.
			return form.FindLastFormIssue() ?? form.FindLastFieldIssue();
		}
		
		private static IssueViewModel? FindLastFormIssue(this ICompositeNodeViewModel form)
		{
			return form.ErrorInfo.MagicModeFilteredIssues.LastOrDefault();
		}
		
		private static IssueViewModel? FindLastFieldIssue(this ICompositeNodeViewModel form)
		{
			// Starts from the deepest last descendant of the form's last top-level field, which is
			// the final field in pre-order.
			var lastField = form.Fields.LastOrDefault();
			var field = lastField?.FindLastFieldInChild();

			var issue = field?.ErrorInfo.MagicModeFilteredIssues.LastOrDefault();

			if (issue is not null)
				return issue;

			// If that final field has no issues, search backward from it for the nearest earlier
			// field that does.
			if (field is not null)
				return form.FindPreviousFieldIssue(field);
			
			return form.FindPreviousFieldIssue(lastField!);
		}
		
		private static IssueViewModel? FindPreviousFieldIssue(this ICompositeNodeViewModel form, IBaseFieldViewModel currentField)
		{
			var result = (INodeViewModel?)FindPreviousField(currentField, FieldHasError);
			
			// When no earlier field has issues, this falls back to the form's last issue, so
			// form-level issues come before all field issues in backward order.
			return result?.ErrorInfo.MagicModeFilteredIssues.LastOrDefault()
			       ?? form.ErrorInfo.MagicModeFilteredIssues.LastOrDefault();
		}
		
		/// <summary>
		/// Find the next issue inside the current items parent.
		/// If it is the last item in that parent, 
		/// then it will try looking for the next field with an error. 
		/// If not it goes to the forms first issue with an error. 
		/// Finally, it loops back to the first issue in the first field.
		/// </summary>
		public static IssueViewModel? FindNextIssue(this ICompositeNodeViewModel form, IssueViewModel? currentIssue, IBaseFieldViewModel? currentField)
		{
			if (currentField is null && currentIssue is null)
				return form.FindFirstIssue();
			
			// Mirrors FindPreviousIssue. When no later field has issues, FindNextFieldIssue yields
			// null and the chain wraps to FindFirstIssue, which starts with the form-level issues.
			return currentIssue?.Parent.MagicModeFilteredIssues.FindNextIssue(currentIssue)
			       ?? (currentField is not null ? currentField.FindNextFieldIssue() : form.FindFirstFieldIssue())
			       ?? form.FindFirstIssue();
		}

		public static IssueViewModel? FindFirstIssue(this ICompositeNodeViewModel form)
		{
			return form.FindFirstFormIssue() ?? form.FindFirstFieldIssue();
		}
		
		private static IssueViewModel? FindFirstFormIssue(this ICompositeNodeViewModel form)
		{
			return form.ErrorInfo.MagicModeFilteredIssues.FirstOrDefault();;
		}
		
		private static IssueViewModel? FindFirstFieldIssue(this ICompositeNodeViewModel form)
		{
			var firstField = form.Fields.FirstOrDefault();

			// The first top-level field is checked directly because FindNextField never returns
			// its starting field; an empty form yields null.
			var issue = firstField?.ErrorInfo.MagicModeFilteredIssues.FirstOrDefault();

			if (issue is not null)
				return issue;
			
			if (firstField is null)
				return issue;
			
			return firstField.FindNextFieldIssue();
		}
		
		private static IssueViewModel? FindNextFieldIssue(this IBaseFieldViewModel currentField)
		{
			var result = (INodeViewModel?)FindNextField(currentField, FieldHasError);
			
			return result?.ErrorInfo.MagicModeFilteredIssues.FirstOrDefault();;
		}
		
		private static IssueViewModel? FindNextIssue(this IReadOnlyList<IssueViewModel> list, IssueViewModel? issue)
		{
			return list.FindNextIssue(issue, 1);
		}
		
		private static IssueViewModel? FindPrevIssue(this IReadOnlyList<IssueViewModel> list, IssueViewModel? issue)
		{
			return list.FindNextIssue(issue, -1);
		}
		
		/// <summary>
		/// Returns the neighbour at index plus direction in the same list. It returns null if the
		/// issue is null, not in the list, or at that end. For example, with [i0, i1, i2], i2 and
		/// +1 give index 3, which is out of range, so callers move on to another field.
		/// </summary>
		private static IssueViewModel? FindNextIssue(this IReadOnlyList<IssueViewModel> list, IssueViewModel? issue, int direction)
		{
			if (issue is null)
				return null;
			
			var index = list.IndexOf(issue);
			
			if (index >= 0)
			{
				var toIndex = index + direction;
				
				if (toIndex >= 0 && toIndex < list.Count)
					return list[toIndex];
			}

			return null;
		}

		public static IBaseFieldViewModel? FindPreviousField(IBaseFieldViewModel? current, Func<IBaseFieldViewModel, bool> condition)
		{
			var currentField = current;

			// The do-while always takes at least one step, so the starting field is never returned
			// even if it matches; null means the walk ran off the tree.
			do
				currentField = FindPreviousField(currentField);
			while (currentField is not null && !condition(currentField));

			return currentField;
		}
		
		public static IBaseFieldViewModel? FindNextField(IBaseFieldViewModel? current, Func<IBaseFieldViewModel, bool> condition)
		{
			var currentField = current;

			do
				currentField = FindNextField(currentField);
			while (currentField is not null && !condition(currentField));

			return currentField;
		}
		
		public static IBaseFieldViewModel? FindPreviousField(IBaseFieldViewModel? current)
		{
			if (current is null)
				return null;
			
			// Reverse pre-order: the previous sibling's deepest last descendant, or the parent
			// itself when current is the first child.
			return current.Parent.FindPreviousFieldInParent(current);
		}

		public static IBaseFieldViewModel? FindNextField(IBaseFieldViewModel? current)
		{
			if (current is null)
				return null;
			
			// Pre-order: a composite steps into its first child. A leaf moves to its next sibling,
			// or to the next sibling of the nearest ancestor that has one.
			return current is ICompositeNodeViewModel parent ? parent.FindFirstChildField() : current.Parent.FindNextFieldInParent(current);
		}
		
		private static IBaseFieldViewModel? FindFirstChildField(this ICompositeNodeViewModel? parent)
		{
			if (parent is null)
				return null;

			var child = parent.FirstChild();

			if (child is not null)
				return child;

			// An empty composite is skipped by continuing after it within its own parent.
			return parent.Parent.FindNextFieldInParent((IBaseFieldViewModel)parent);
		}
		
		private static IBaseFieldViewModel? FindPreviousFieldInParent(this ICompositeNodeViewModel parent, IBaseFieldViewModel current)
		{
			var child = parent.GetNextChild(current, -1);

			if (child is not null)
				return child.FindLastFieldInChild();

			// With no earlier sibling the parent itself comes next, which is how sections are
			// visited on the way back up in backward order.
			return parent as IBaseFieldViewModel;
		}
		
		private static IBaseFieldViewModel? FindLastFieldInChild(this IBaseFieldViewModel current)
		{
			var value = current;

			// Descends through last children until it reaches a leaf or an empty composite; value
			// keeps the last non-null node, so an empty section returns itself. For example, a
			// section holding [A, T], where T holds [X, Y], gives Y.
			while (current is ICompositeNodeViewModel parent)
			{
				current = parent.LastChild();

				if (current is not null)
					value = current;
			}

			return value;
		}
		
		private static IBaseFieldViewModel? FindNextFieldInParent(this ICompositeNodeViewModel parent, IBaseFieldViewModel current)
		{
			var child = parent.GetNextChild(current, +1);

			if (child is not null)
				return child;

			// Climbs until some ancestor has a next sibling; a null Parent at the root ends the
			// walk with null, meaning the end of the form.
			return parent.Parent?.FindNextFieldInParent((IBaseFieldViewModel)parent);
		}
		
		private static IBaseFieldViewModel? LastChild(this ICompositeNodeViewModel parent)
		{
			return parent.Fields.LastOrDefault();
		}

		private static IBaseFieldViewModel? FirstChild(this ICompositeNodeViewModel parent)
		{
			return parent.Fields.FirstOrDefault();
		}

		public static bool FieldHasError(IBaseFieldViewModel baseFieldViewModel)
		{
			// Checks HasIssues on the filtered list, so only issues kept for magic mode count as
			// errors.
			return baseFieldViewModel.ErrorInfo.MagicModeFilteredIssues.HasIssues;
		}

		private static IBaseFieldViewModel? GetNextChild(this ICompositeNodeViewModel parent, IBaseFieldViewModel current, int direction)
		{
			// A field not found in Fields gives -1 and so null. For example, with Fields [A, B,
			// C], A and -1 give index -1, which is out of range, so the result is null.
			var index = parent.Fields.IndexOf(current);

			if (index >= 0)
			{
				var toIndex = index + direction;

				if (toIndex >= 0 && toIndex < parent.Fields.Count)
					return parent.Fields[toIndex];
			}

			return null;
		}
	}
}
