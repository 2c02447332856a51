/*
 * Performs a depth-first search of a form's field tree for the first field that matches a
 * predicate. Root sections are treated as fields and walked in order. Composite nodes are searched
 * child by child, and only non-composite fields are tested, so the predicate never sees a
 * composite node.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Records.Services.Internal.Model.Form;

namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class FieldExtensions
{
    public static IInternalField? TryFindField(this IFormInternal form, Func<IInternalField, bool> predicate)
    {
        foreach (var rootSection in form.Sections.Cast<IInternalSection>())
        {
            // Each section is cast to IInternalSection and then to IInternalField, and an element
            // that fails either cast throws InvalidCastException.
            var field = TryFindField((IInternalField)rootSection, predicate);
            if (field != null) return field;
        }

        return null;
    }

    private static IInternalField? TryFindField(IInternalField field, Func<IInternalField, bool> predicate)
    {
        if (field is IInternalCompositeNode<IInternalField> compositeRow)
        {
            foreach (var column in compositeRow.ChildrenInternal)
            {
                var matchInColumn = TryFindField(column, predicate);
                if (matchInColumn != null) return matchInColumn;
            }
        }
        else if (predicate(field))
        {
            return field;
        }

        // Returns null for a composite with no matching descendant and for a leaf the predicate
        // rejects.
        return null;
    }
}
