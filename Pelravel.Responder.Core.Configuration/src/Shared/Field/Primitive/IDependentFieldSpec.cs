/*
 * A primitive field spec with two extra strings, DependsOn and FilteredBy.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive
{
    public interface IDependentFieldSpec : IPrimitiveFieldSpec
    {
        string DependsOn { get; }
        string FilteredBy { get; }
    }
}
