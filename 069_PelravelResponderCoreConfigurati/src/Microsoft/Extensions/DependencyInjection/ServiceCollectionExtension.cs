/*
 * Declares a static extension class in the Microsoft.Extensions.DependencyInjection namespace that
 * holds no members, so it adds no service registrations.
 */
using Pelravel.Responder.Core.Configuration.Comms;
using Pelravel.Responder.Core.Configuration.Internal.CodeTables.Distribution;
using Pelravel.Responder.Core.Configuration.Internal.Context;
using Pelravel.Responder.Core.Configuration.Internal.Spec;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Comms;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Versioning;
using Pelravel.Responder.Core.Configuration.Internal.SpecManifest;
using Pelravel.Responder.Core.Configuration.Internal.SpecManifest.Distribution;
using Pelravel.Responder.Core.Configuration.Internal.SpecManifest.ModelProcessing;
using Pelravel.Responder.Core.Configuration.Internal.SpecPack;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Context;
using Pelravel.Responder.Infrastructure.Comms;
using Pelravel.Responder.Infrastructure.Comms.Retries.Policy;
using Pelravel.Responder.Infrastructure.PendingTask.Trigger;
using Pelravel.Responder.Infrastructure.Storage.Cache;
using Pelravel.Responder.Infrastructure.Storage.Unit;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Any extension methods placed here are in scope wherever code already imports
/// Microsoft.Extensions.DependencyInjection.
/// </summary>
public static class ServiceCollectionExtension
{
}
