/*
 * Catch-all folder, built with an empty association and an empty Id.
 */
namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Folders;

public class OrphanFolder : BaseFolder, IOrphanFolder
{
}
