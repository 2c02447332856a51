/*
 * A search result that shows an image with a caption instead of child fields. It passes an empty
 * child list and an image-specific alert summary to the base. During loading, the base's load runs
 * first. Then the caption, as a string array, and the image data, as a string, are read from the
 * root JSON at the paths the image spec gives. Both getters read under the base node's Lock and
 * return null until a load has run.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public class ImageSearchResult : BaseSearchResult<IInternalField, IField>, IImageSearchResult
{
    private readonly ImageSearchResultSpec _spec;
    private readonly IJsonPathUtils _pathUtils;

    private string[]? _caption;
    private string? _imageData;

    /// <summary>
    /// The base receives a new empty list, so this result has no child fields of its own, and its
    /// alert summary is built for image results from the given alerts.
    /// </summary>
    public ImageSearchResult(ILogger<ImageSearchResult> logger, string id, JToken? data, bool isRmsResult, IEnumerable<Alert> alerts, 
        ImageSearchResultSpec spec, IJsonPathUtils pathUtils) : base(logger, id, data, isRmsResult, spec, new List<IInternalField>(), SearchAlertSummary.CreateImageResultSummary(alerts))
    {
        _spec = spec;
        _pathUtils = pathUtils;
    }

    public string[]? Caption
    {
        get
        {
            // Uses the Lock shared with the base node instead of a lock of its own.
            lock (Lock)
                return _caption;
        }
    }

    public string? ImageData
    {
        get
        {
            lock (Lock)
                return _imageData;
        }
    }

    public override void LoadValue(JToken root, BindingType bindingType, NodeLoadOptions nodeLoadOptions,
        IFormUpdateContext? context)
    {
        // The base load runs first, then the image fields are read from the same root.
        base.LoadValue(root, bindingType, nodeLoadOptions, context);

        // Each path comes from the spec's binding for that value. The caption is read as an array
        // of strings, the image data as a single string.
        _caption = _pathUtils.LoadObject<string[]>(root, _spec.CaptionBinding.JsonPath);
        _imageData = _pathUtils.LoadString(root, _spec.ImageBinding.JsonPath);
    }
}
