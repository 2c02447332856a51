/*
 * Exposes a field's type as a raw string rather than an enum.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface IHasFieldType
    {
        public string Type { get; }
    }
}
