/*
 * Declares an editable authentication form that exposes its fields and converts its contents into
 * a StateQueryLoginRequest.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;

namespace Pelravel.Responder.Search.Services.Models;

public interface IStateLinkAuthenticationForm : IEditableForm
{
    public IReadOnlyCollection<IField> Children { get; }
    StateQueryLoginRequest ToDto();
}
