/*
 * Stores and looks up code tables and also reports server provisioning through its base interface.
 * Lookup by id comes in a blocking form and a cancellable async form, and both may return null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Core.Configuration.Services
{
    public interface ICodeTableService : IServerProvisioningComponent
    {
        IReadOnlyCollection<string> OutstandingCodeTableNames { get; }

        Task AddCodeTableAsync(CodeTable codeTable);

        CodeTable? GetCodeTable(string codeTableId);

        Task<CodeTable?> GetCodeTableAsync(string codeTableId, CancellationToken cancellationToken);
    }
}
