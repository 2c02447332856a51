/*
 * Mutable, nullable name and label implementing IIdentifiableSpec.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public class IdentifiableSpec : IIdentifiableSpec
{
    public string? Name { get; set; }

    public string? Label { get; set; }
}
