/*
 * The stored code tables, keyed by table name, that the code table service reads at load and
 * writes as tables arrive.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Configuration.Internal.CodeTables.Repository;

public interface ICodeTableRepository : ICollectionRepository<CodeTable>
{
}
