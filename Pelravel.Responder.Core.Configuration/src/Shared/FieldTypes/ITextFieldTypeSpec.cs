/*
 * Plain text spec: the shared text rules plus one Default string.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface ITextFieldTypeSpec : IFieldTypeSpec, ISharedTextFieldTypeSpec
    {
        string Default { get; }
    }
}
