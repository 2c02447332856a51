/*
 * Supplies a start page and its resources as streams, and either stream may be null.
 */
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Platform.Printing.Content;

public interface IWebContent
{
    string InitialPath { get; }
    Task<Stream?> GetInitialHtmlAsync();
    Task<Stream?> GetResourceAsync(string resourcePath);
}
