/*
 * Holds the user's form-category and read-path permissions from a LoginPermissions, turns each
 * read path into an AmsPermission and answers read checks by path ancestry.
 */
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions
{
    public class AmsPermissions : IAmsPermissions
    {
        private readonly IReadOnlyList<string> _viewSealedFormCategories;
        private readonly IReadOnlyList<AmsPermission> _amsReadPaths;

        /// <summary>
        /// The empty instance has no creatable categories and grants no read permission for any
        /// non-null path set.
        /// </summary>
        public AmsPermissions()
        {
            CreatableFormCategories = Array.Empty<string>();
            _viewSealedFormCategories = Array.Empty<string>();
            _amsReadPaths = Array.Empty<AmsPermission>();
        }

        public AmsPermissions(LoginPermissions permissions)
        {
            CreatableFormCategories = permissions.CreateFormCategories.ToNonNullList().ToList();
            _viewSealedFormCategories = permissions.ViewSealedFormCategories.ToNonNullList().ToList();
            _amsReadPaths = permissions.AmsReadPaths
                .ToNonNullList()
                .Select(AmsPermission.Create)
                .ToList();
        }

        public IReadOnlyList<string> CreatableFormCategories { get; }

        /// <summary>
        /// Null paths return true and an empty set returns false. Otherwise the result is true when
        /// any granted read path equals or is an ancestor of any requested path; for example,
        /// granted "a" covers requested "a/x".
        /// </summary>
        public bool HasReadPermission(IReadOnlyCollection<string> paths)
        {
            return paths == null ||
                paths.Count > 0 && this._amsReadPaths.Any(x => x.HasPermissions(paths));
        }
    }
}
