/*
 * Defines a search result that carries image data as a string and a caption split into several
 * strings.
 */
namespace Pelravel.Responder.App.Services.Search.Models;

public interface IImageSearchResult : IBaseSearchResult
{
    string[] Caption { get; }
    string ImageData { get; }
}
