/*
 * CreatableFormCategories may be null, so check it before enumerating. HasReadPermission checks a
 * whole collection of paths in one call.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Services.Permissions
{
    public interface IAmsPermissions
    {
        IReadOnlyList<string>? CreatableFormCategories { get; }
        bool HasReadPermission(IReadOnlyCollection<string> paths);
    }
}
