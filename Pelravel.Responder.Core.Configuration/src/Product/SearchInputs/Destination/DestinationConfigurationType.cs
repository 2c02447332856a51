/*
 * Destination rule kinds, also used as the discriminators for IDestinationConfiguration.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;

public enum DestinationConfigurationType {
    [EnumMember(Value = "always")]
    Always,
    [EnumMember(Value = "when")]
    When,
}
