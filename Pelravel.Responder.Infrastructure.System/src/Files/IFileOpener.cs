/*
 * Contract for opening a file given its path, with a bool result.
 */
namespace Pelravel.Responder.Infrastructure.System.Files;

public interface IFileOpener
{
    bool OpenFile(string filePath);
}
