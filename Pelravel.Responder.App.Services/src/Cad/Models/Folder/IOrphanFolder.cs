/*
 * The folder that holds the searches, notes and forms that belong to no incident.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Folder;

public interface IOrphanFolder : IBaseFolder;
