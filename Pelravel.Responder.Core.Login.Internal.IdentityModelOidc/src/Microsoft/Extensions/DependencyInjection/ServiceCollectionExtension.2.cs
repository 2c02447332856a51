/*
 * Declares the static ServiceCollectionExtension class in the
 * Microsoft.Extensions.DependencyInjection namespace, so any extension methods it holds are found
 * wherever that namespace is imported. This part of the class adds no members of its own.
 */
using IdentityModel.OidcClient.Browser;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Logout;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
}
