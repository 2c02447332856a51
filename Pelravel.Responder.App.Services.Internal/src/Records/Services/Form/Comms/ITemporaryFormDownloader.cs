/*
 * Given a category and an id, asynchronously returns a form as the public IForm type.
 */
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms
{
    public interface ITemporaryFormDownloader
    {
        Task<IForm> DownloadTemporaryFormAsync(string category, string id);
    }
}
