/*
 * Search result that carries an image and its caption instead of child fields. It passes an empty
 * child list to the base, then reads a caption array and an image string out of the result JSON
 * during inbound loading, each at the JSON path of its binding in the spec. Caption and ImageData
 * are read under the inherited Lock and stay null until LoadValue has run.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Search.Services.Models;
using IField = Pelravel.Responder.Core.DataModel.Services.Form.IField;

namespace Pelravel.Responder.Search.Services.Internal.Models
{
	public class ImageSearchResult : BaseSearchResult<IInternalField, IField>, IImageSearchResult
	{
		private readonly ImageSearchResultSpec _spec;
		private readonly IJsonPathUtils _pathUtils;

		private string[] _caption;
		private string _imageData;

		public ImageSearchResult(ILogger<ImageSearchResult> logger, string id,
			JToken data, bool isRmsResult, IEnumerable<Alert> alerts,
			ImageSearchResultSpec spec, IJsonPathUtils pathUtils)
		: base(logger, id, data, isRmsResult, alerts, spec, new List<IInternalField>())
		{
			_spec = spec;
			_pathUtils = pathUtils;
		}

		public string[] Caption
		{
			get
			{
				lock (Lock)
				{
					return _caption;
				}
			}
		}

		public string ImageData
		{
			get
			{
				lock (Lock)
				{
					return _imageData;
				}
			}
		}

		public override void LoadValue(JToken root, BindingType bindingType, NodeLoadOptions nodeLoadOptions,
			IFormUpdateContext context)
		{
			// The base binding runs first, and the caption and image are then read from the same
			// root token.
			base.LoadValue(root, bindingType, nodeLoadOptions, context);
			_caption = _pathUtils.LoadObject<string[]>(root, _spec.CaptionBinding.JsonPath);
			_imageData = _pathUtils.LoadString(root, _spec.ImageBinding.JsonPath);
		}
	}
}
