/*
 * Catch-all folder, built with an empty association and an empty Id.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;

public class OrphanFolder : BaseFolder, IOrphanFolder
{
}
