/*
 * Holds workspace items in a DynamicData source cache keyed by a string id.
 */
using DynamicData;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public interface IWorkspaceCache : IDestructible
{
    SourceCache<IWorkspaceItem, string> SourceCache { get; }
}
