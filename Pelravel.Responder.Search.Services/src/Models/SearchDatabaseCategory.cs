/*
 * Lists the three categories that group searched databases and responses.
 */
namespace Pelravel.Responder.Search.Services.Models;

public enum SearchDatabaseCategory
{
    CommonQuery,
    Rms,
    Other,
}
