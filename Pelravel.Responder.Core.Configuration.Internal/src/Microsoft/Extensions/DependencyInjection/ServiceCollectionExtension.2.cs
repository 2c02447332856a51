/*
 * Declares an empty static class in the dependency-injection namespace, so it adds no services or
 * extension methods.
 */
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Internal.Comms.Generated;
using Pelravel.Responder.Core.Configuration.Internal.Comms.Generated.AgencySpec;
using Pelravel.Responder.Core.Configuration.Internal.Comms.Generated.CodeTables;
using Pelravel.Responder.Core.Configuration.Internal.Comms.Generated.SerialNumbers;
using Pelravel.Responder.Core.Configuration.Internal.Context;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Comms;
using Pelravel.Responder.Infrastructure.ApplicationInfo;

// ReSharper disable once CheckNamespace

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Extension methods placed in this static class would be visible wherever
/// Microsoft.Extensions.DependencyInjection is imported, without an extra using directive.
/// </summary>
public static class ServiceCollectionExtension
{
}
