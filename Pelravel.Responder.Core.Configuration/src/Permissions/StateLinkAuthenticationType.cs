/*
 * Authentication methods for a state link. Unlike most enums here, these members carry no
 * EnumMember names; their values are 0, 1 and 2.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Permissions;

using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Ui;
using Pelravel.Responder.Core.Configuration.Models.Shared;

public enum StateLinkAuthenticationType
{
    None,
    Password,
    PinAndToken
}
