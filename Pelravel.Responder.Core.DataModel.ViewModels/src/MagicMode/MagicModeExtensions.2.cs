/*
 * Steps through the validation issues of a tree of form fields in depth-first document order,
 * wrapping around at either end. FindPreviousIssue and FindNextIssue first ask the node that owns
 * the current issue for a neighbouring issue. They then scan fields for one whose ErrorInfo
 * reports an error, and finally fall back to the form's own issues. Field order comes from
 * FindNextField and FindPreviousField, which follow each node's Parent link and a child's index in
 * its parent's Fields list. A field absent from its parent's Fields therefore ends the walk. When
 * looking for the first or last issue, form-level issues are tried before field issues.
 */
using System;
using System.Linq;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

public static class MagicModeExtensions
{
    /// <summary>
    /// Climbs the Parent links until it reaches an ISectionViewModel. The starting node is returned
    /// if it already is one, and null once the chain ends.
    /// </summary>
    public static IBaseFieldViewModel? FindParentSection(this IBaseFieldViewModel? value)
    {
        if (value == null)
        {
            return null;
        }

        return value is ISectionViewModel ?  value : value.Parent.FindParentSection();
    }

    /// <summary>
    /// Same climb starting from a composite node, which is returned itself when it is already a
    /// section.
    /// </summary>
    public static IBaseFieldViewModel? FindParentSection(this ICompositeNodeViewModel? value)
    {
        if (value == null)
        {
            return null;
        }

        return value as ISectionViewModel ?? value.Parent.FindParentSection();
    }

    /// <summary>
    /// Returns the issue before the current one, or wraps to the form's last issue when nothing
    /// precedes it. With neither an issue nor a field given, it starts at the first issue instead.
    /// </summary>
    public static IssueViewModel? FindPreviousIssue(this ICompositeNodeViewModel form, IssueViewModel? currentIssue, IBaseFieldViewModel? currentField)
    {
        if (currentField == null && currentIssue == null)
        {
            return form.FindFirstIssue();
        }

        // The node owning the current issue is asked for its earlier issue first, so that
        // neighbour is tried before any other field is scanned.
        var prev = currentIssue?.Parent.FindPrevIssue(currentIssue);

        if (prev is not null)
        {
            return prev;
        }

        if (currentField != null)
        {
            // Searches fields that come before the focused one; if none has an issue, it wraps to
            // the form's last issue.
            return form.FindPreviousFieldIssue(currentField) ?? form.FindLastIssue();
        }

        // Only an issue is known, so the search restarts from the last field of the tree.
        return form.FindLastFieldIssue() ?? form.FindLastIssue();
    }

    /// <summary>
    /// Field issues are searched only when the form itself has no severity-filtered issue.
    /// </summary>
    public static IssueViewModel? FindLastIssue(this ICompositeNodeViewModel form)
    {
        return form.FindLastFormIssue() ?? form.FindLastFieldIssue();
    }
    
    private static IssueViewModel? FindLastFormIssue(this ICompositeNodeViewModel form)
    {
        return form.ErrorInfo.SeverityFilteredIssues.LastOrDefault();
    }
    
    private static IssueViewModel? FindLastFieldIssue(this ICompositeNodeViewModel form)
    {
        var lastField = form.Fields.LastOrDefault();
        // Descends to the deepest last field, which is the final field in document order; child is
        // null only when the form has no fields.
        var child = lastField.FindLastFieldInChild();

        var lastIssue = child?.ErrorInfo.SeverityFilteredIssues.LastOrDefault();
        if (lastIssue != null)
        {
            return lastIssue;
        }

        // That final field has no issue, so the search continues backwards from it.
        return child != null ? form.FindPreviousFieldIssue(child) : form.FindPreviousFieldIssue(lastField);
    }
    
    private static IssueViewModel? FindPreviousFieldIssue(this ICompositeNodeViewModel form, IBaseFieldViewModel currentField)
    {
        // Takes the nearest earlier field whose ErrorInfo.HasError is set and returns its last
        // severity-filtered issue. If there is no such field, or it has no filtered issue, the
        // form's own last issue is returned.
        var prev = FindPreviousField(currentField, FieldHasError)?.ErrorInfo.SeverityFilteredIssues.LastOrDefault();

        return prev ?? form.ErrorInfo.SeverityFilteredIssues.LastOrDefault();
    }

    public static IssueViewModel? FindNextIssue(this ICompositeNodeViewModel form, IssueViewModel? currentIssue, IBaseFieldViewModel? currentField)
    {
        if (currentField == null && currentIssue == null)
        {
            return form.FindFirstIssue();
        }
        
        var next = currentIssue?.Parent.FindNextIssue(currentIssue);

        if (next is not null)
        {
            return next;
        }

        if (currentField != null)
        {
            // With no later field issue, it wraps around to the form's first issue.
            return FindNextFieldIssue(currentField) ?? form.FindFirstIssue();
        }

        return form.FindFirstFieldIssue() ?? form.FindFirstIssue();
    }

    public static IssueViewModel? FindFirstIssue(this ICompositeNodeViewModel form)
    {
        return form.FindFirstFormIssue() ?? form.FindFirstFieldIssue();
    }

    private static IssueViewModel? FindFirstFormIssue(this ICompositeNodeViewModel form)
    {
        return form.ErrorInfo.SeverityFilteredIssues.FirstOrDefault();
    }

    private static IssueViewModel? FindFirstFieldIssue(this ICompositeNodeViewModel form)
    {
        var firstField = form.Fields.FirstOrDefault();
        // Checks the first top-level field's own issues, then scans forward from it. Fields nested
        // inside it are reached by that scan, because FindNextField enters a composite's children.
        return firstField?.ErrorInfo.SeverityFilteredIssues.FirstOrDefault() ?? FindNextFieldIssue(firstField);
    }
    
    private static IssueViewModel? FindNextFieldIssue(IBaseFieldViewModel currentField)
    {
        var next = (INodeViewModel?)FindNextField(currentField, FieldHasError);

        return next?.ErrorInfo.SeverityFilteredIssues.FirstOrDefault();
    }
    
    /// <summary>
    /// Steps backwards one field at a time until condition holds, and returns null when the walk
    /// runs past the start. The starting field itself is never tested.
    /// </summary>
    public static IBaseFieldViewModel? FindPreviousField(IBaseFieldViewModel current, Func<IBaseFieldViewModel, bool> condition)
    {
        IBaseFieldViewModel? found = null;
        IBaseFieldViewModel? scan = current;
        do
        {
            scan = FindPreviousField(scan);
            if (scan == null)
            {
                break;
            }

            if (condition(scan))
            {
                found = scan;
            }
        } while (found == null);

        return found;
    }
    
    /// <summary>
    /// Forward counterpart of the search above; it likewise never tests the starting field.
    /// </summary>
    public static IBaseFieldViewModel? FindNextField(IBaseFieldViewModel current, Func<IBaseFieldViewModel, bool> condition)
    {
        IBaseFieldViewModel? found = null;
        IBaseFieldViewModel? scan = current;
        do
        {
            scan = FindNextField(scan);
            if (scan == null)
            {
                break;
            }

            if (condition(scan))
            {
                found = scan;
            }
        } while (found == null);

        return found;
    }

    public static IBaseFieldViewModel? FindPreviousField(IBaseFieldViewModel? current)
    {
        if (current == null)
        {
            return null;
        }
        
        return current.Parent.FindPreviousFieldInParent(current);
    }
    
    public static IBaseFieldViewModel? FindNextField(IBaseFieldViewModel? current)
    {
        if (current == null)
        {
            return null;
        }

        // A composite is followed by its first child, which gives pre-order. For a form holding
        // section A (children A1, A2) and then field B, the order is A, A1, A2, B.
        return current is ICompositeNodeViewModel parent ? parent.FindFirstChildField() : current.Parent.FindNextFieldInParent(current);
    }

    private static IBaseFieldViewModel? FindFirstChildField(this ICompositeNodeViewModel? parent)
    {
        if (parent == null)
        {
            return null;
        }
        
        // An empty composite has no child to enter, so the walk moves on to its next sibling or to
        // an ancestor's next sibling.
        return parent.FirstChild() ?? parent.Parent.FindNextFieldInParent((IBaseFieldViewModel)parent);
    }
    
    private static IBaseFieldViewModel? FindPreviousFieldInParent(this ICompositeNodeViewModel parent, IBaseFieldViewModel current)
    {
        var child = parent.GetNextChild(current, -1);
        // A previous sibling is replaced by its deepest last descendant, and with no previous
        // sibling the parent comes next. In the example above, B steps back to A2 and A1 steps
        // back to A. At the top level the parent is the form, which yields null unless it is
        // itself a field.
        return child != null ? child.FindLastFieldInChild() : parent as IBaseFieldViewModel;
    }

    private static IBaseFieldViewModel? FindLastFieldInChild(this IBaseFieldViewModel? current)
    {
        IBaseFieldViewModel? result = current;
        // The loop stops at a non-composite or at a composite with no children. Because result
        // keeps the last non-null node, an empty composite returns itself.
        while (current is ICompositeNodeViewModel c)
        {
            current = c.LastChild();
            if (current != null)
            {
                result = current;
            }
        }

        return result;
    }
    
    private static IBaseFieldViewModel? FindNextFieldInParent(this ICompositeNodeViewModel parent, IBaseFieldViewModel current)
    {
        var child = parent.GetNextChild(current, 1);
        // With no next sibling, the walk climbs and tries the parent's next sibling; a node
        // without a Parent ends it with null.
        return child ?? (parent.Parent != null ? parent.Parent.FindNextFieldInParent((IBaseFieldViewModel)parent) : null);
    }

    private static IBaseFieldViewModel? LastChild(this ICompositeNodeViewModel parent)
    {
        return parent.Fields.LastOrDefault();
    }

    private static IBaseFieldViewModel? FirstChild(this ICompositeNodeViewModel parent)
    {
        return parent.Fields.FirstOrDefault();
    }

    /// <summary>
    /// Decides with HasError rather than with the severity-filtered issue list.
    /// </summary>
    public static bool FieldHasError(IBaseFieldViewModel baseFieldViewModel)
    {
        return baseFieldViewModel.ErrorInfo.HasError;
    }
    
    private static IBaseFieldViewModel? GetNextChild(this ICompositeNodeViewModel parent, IBaseFieldViewModel current, int direction)
    {
        // IndexOf gives -1 for a node not in this parent, which yields null. With three fields,
        // index 2 plus direction 1 gives 3, which is out of range, so null is returned.
        var index = parent.Fields.IndexOf(current);

        if (index >= 0)
        {
            var next = index + direction;
            if (next >= 0 && next < parent.Fields.Count)
            {
                return parent.Fields[next];
            }
        }

        return null;
    }
}
