/*
 * A field spec that produces one primitive value: a primitive field, or a compound summary field
 * made of several.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field;

public interface IPrimitiveProducingFieldSpec : IFieldSpec
{
}
