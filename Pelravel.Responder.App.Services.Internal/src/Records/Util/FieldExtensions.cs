/*
 * Searches a form depth-first, section by section, for the first leaf field that matches a
 * predicate. The search stops at the first hit and returns null when nothing matches.
 */
using System;
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class FieldExtensions
{
    public static IInternalField? TryFindField(this IFormInternal form, Func<IInternalField, bool> predicate)
    {
        foreach (var section in form.Sections.Cast<IInternalSection>())
        {
            // Each section is searched as a field, so a section's children are walked by the
            // private overload.
            var result = TryFindField(section, predicate);

            if (result is not null)
            {
                return result;
            }
        }

        return null;
    }

    private static IInternalField? TryFindField(IInternalField field, Func<IInternalField, bool> predicate)
    {
        // Composite nodes are only descended into and are never passed to the predicate, so a
        // search can never return a group.
        if (field is IInternalCompositeNode<IInternalField> compositeField)
        {
            foreach (var childField in compositeField.ChildrenInternal)
            {
                var result = TryFindField(childField, predicate);

                if (result is not null)
                {
                    return result;
                }
            }

            return null;
        }

        return predicate(field) ? field : null;
    }
}
