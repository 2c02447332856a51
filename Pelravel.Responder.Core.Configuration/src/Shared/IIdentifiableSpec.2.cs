/*
 * Every identifiable spec has a non-nullable Name and Label.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.JsonConverter;

namespace Pelravel.Responder.Core.Configuration.Models.Shared
{
    public interface IIdentifiableSpec
    {
        string Name { get; }

        string Label { get; }
    }
}
