/*
 * Adds to the base search result a caption held as a string array and image data held as a string.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Search.Services.Models;

public interface IImageSearchResult : IBaseSearchResult
{
    string[] Caption { get; }
    string ImageData {  get; }
}
