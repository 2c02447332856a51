/*
 * Destination configuration types; the strings match IDestinationConfiguration's subtype keys.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;

using System.Runtime.Serialization;

public enum DestinationConfigurationType
{
    [EnumMember(Value = "always")]
    Always,

    [EnumMember(Value = "when")]
    When
}
