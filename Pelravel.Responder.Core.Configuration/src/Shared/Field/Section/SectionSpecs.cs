/*
 * The sections of a form or a search result: each is a composite field at the top of its body,
 * holding either a single record or a list of items.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section
{
    public interface ISectionSpec : ICompositeFieldSpec
    {
    }

    public interface IRecordSectionSpec : ISectionSpec, IRecordFieldSpec
    {
    }

    public interface IListSectionSpec : ISectionSpec, IListFieldSpec
    {
    }
}
