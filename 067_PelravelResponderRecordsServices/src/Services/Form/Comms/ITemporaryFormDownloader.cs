using System.Threading.Tasks;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.Comms
{
    public interface ITemporaryFormDownloader
    {
        Task<IForm> DownloadTemporaryFormAsync(string category, string id);
    }
}
