/*
 * Defines an editable sign-in form whose ToDto yields the StateQueryLoginRequest that
 * SubmitAuthenticationRequestAsync takes.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;

namespace Pelravel.Responder.App.Services.Search.Models;

public interface IStateLinkAuthenticationForm : IEditableForm
{
    StateQueryLoginRequest ToDto();
}
