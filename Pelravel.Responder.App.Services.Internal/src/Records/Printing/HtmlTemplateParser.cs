/*
 * Fills an HTML template in place from a form's node tree by walking the HTML depth first and
 * acting on data attributes. Each element gets at most one directive, checked in the order value,
 * for-each, if. A value element is filled and its children are left alone. A for-each element is
 * replaced by one processed clone per selected list item, with that item as the new form context.
 * An if element is either kept and walked or removed with its subtree. Most failures are logged
 * and skip only that element, so the rest of the document is still filled.
 */
using HtmlAgilityPack;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Printing
{
	public class HtmlTemplateParser : IHtmlTemplateParser
	{
		private readonly ILogger<HtmlTemplateParser> _logger;
		private readonly IExpressionEvaluator _expressionEvaluator;
		private readonly IValueSourceFactory _valueSourceFactory;
		private readonly IPredicateFactory _predicateFactory;
		private readonly IBarcodeImageGenerator _barcodeImageGenerator;

		/// <summary>
		/// These are the attribute names the template uses as directives. data-value names a value
		/// path and data-format its format string. data-barcode-format turns the value into a
		/// barcode image. data-for-each, with optional start and count, selects list items. The
		/// data-if attributes build a comparison condition.
		/// </summary>
		private const string ValueAttribute = "data-value";
		private const string FormatAttribute = "data-format";
		private const string ForEachAttribute = "data-for-each";
		private const string ForEachStartAttribute = "data-for-each-start";
		private const string ForEachCountAttribute = "data-for-each-count";
		private const string IfPathAttribute = "data-if-path";
		private const string IfPath2Attribute = "data-if-path2";
		private const string IfValueAttribute = "data-if-value";
		private const string IfOperatorAttribute = "data-if-operator";
		private const string BarcodeFormatAttribute = "data-barcode-format";

		public HtmlTemplateParser(
			ILogger<HtmlTemplateParser> logger,
			IExpressionEvaluator expressionEvaluator,
			IValueSourceFactory valueSourceFactory,
			IPredicateFactory predicateFactory,
			IBarcodeImageGenerator barcodeImageGenerator)
		{
			_logger = logger;
			_expressionEvaluator = expressionEvaluator;
			_valueSourceFactory = valueSourceFactory;
			_predicateFactory = predicateFactory;
			_barcodeImageGenerator = barcodeImageGenerator;
		}

		/// <summary>
		/// Loads the template, fills it in place and saves it into a new MemoryStream that the
		/// caller owns; the input stream is only read.
		/// </summary>
		public System.IO.Stream PopulateTemplate(System.IO.Stream template, IForm form)
		{
			var document = new HtmlDocument();
			document.Load(template);

			Process(document, form);

			var populatedHtml = new System.IO.MemoryStream();
			document.Save(populatedHtml);
			populatedHtml.Position = 0;

			// The full populated HTML is turned into a log scope property only when Trace logging
			// is enabled.
			if (_logger.IsEnabled(LogLevel.Trace))
			{
				using var logScope = _logger.NewScope(s => s.AddProperty("PopulatedHtml", document.DocumentNode.OuterHtml));
				_logger.LogTrace("Populated print template details");
			}

			return populatedHtml;
		}

		/// <summary>
		/// The walk starts at the document node with the form's root node as context, and the
		/// document is changed in place.
		/// </summary>
		public void Process(HtmlDocument document, IForm form)
		{
			ProcessChildNodes(document.DocumentNode, form.RootNode as IRootNode<INode>, document);
		}

		private void ProcessChildNodes(HtmlNode node, ICompositeNode<INode> contextNode, HtmlDocument htmlDocument)
		{
			// The child list is copied first because for-each and if handling remove the current
			// element and insert clones into this same parent during the loop. Clones added during
			// the walk are already processed and are not in the copy, so they are not visited
			// again.
			var children = node.ChildNodes.ToList();
			foreach (var childNode in children)
			{
				ProcessNode(childNode, contextNode, htmlDocument);
			}
		}

		private void ProcessNode(HtmlNode node, ICompositeNode<INode> contextNode, HtmlDocument htmlDocument)
		{
			var attributes = node.Attributes;

			// Only the first matching directive applies. An element with both data-value and
			// data-if-path is filled, but its condition is ignored.
			if (attributes.Contains(ValueAttribute))
			{
				ProcessValue(node, contextNode, htmlDocument);
				return;
			}

			if (attributes.Contains(ForEachAttribute))
			{
				ProcessForEach(node, contextNode, htmlDocument);
				return;
			}

			if (attributes.Contains(IfPathAttribute))
			{
				ProcessIf(node, contextNode, htmlDocument);
				return;
			}

			ProcessChildNodes(node, contextNode, htmlDocument);
		}

		/// <summary>
		/// If no value source can be created for the path, the element is left unchanged. A barcode
		/// format wins, even over a signature value; otherwise signature sources draw an SVG, and
		/// everything else is written as formatted text.
		/// </summary>
		private void ProcessValue(HtmlNode node, ICompositeNode<INode> contextNode, HtmlDocument htmlDocument)
		{
			var valuePath = node.Attributes[ValueAttribute].Value;

			if (TryGetValueSource(contextNode, valuePath, out var source))
			{
				if (node.Attributes[BarcodeFormatAttribute]?.Value != null)
				{
					ProcessBarcode(node, htmlDocument, source, node.Attributes[BarcodeFormatAttribute]?.Value);
					return;
				}

				if (source is IValueSource<SignatureValue?> signatureSource)
				{
					ProcessSignature(node, htmlDocument, signatureSource);
					return;
				}

				var format = node.Attributes[FormatAttribute]?.Value ?? string.Empty;
				// The first direct text child gets the value, replacing any placeholder text,
				// while child elements stay. An element with no text child gets one appended, and
				// a null formatted value writes an empty string.
				if (node.SelectSingleNode("text()") is not HtmlTextNode textNode)
				{
					textNode = htmlDocument.CreateTextNode();
					node.AppendChild(textNode);
				}

				textNode.Text = System.Net.WebUtility.HtmlEncode(source.ToFormattedString(format) ?? string.Empty);
			}
		}

		private void ProcessSignature(HtmlNode node, HtmlDocument htmlDocument, IValueSource<SignatureValue?> source)
		{
			// A null signature leaves the element unchanged.
			if (source.Value.HasValue)
			{
				var signature = source.Value.Value;

				var svgNode = htmlDocument.CreateElement("svg");
				// The viewBox is the signature's capture area, so with 100% size and xMidYMid meet
				// the drawing scales to fit while keeping its aspect ratio, centred. For example,
				// a 400 by 200 capture in a 200 by 200 element draws at half size, with 50 units
				// of margin above and below.
				string widthHeight = $"0 0 {signature.AvailableWidth} {signature.AvailableHeight}";
				svgNode.Attributes.Add("viewBox", widthHeight);
				svgNode.Attributes.Add("width", "100%");
				svgNode.Attributes.Add("height", "100%");
				svgNode.Attributes.Add("preserveAspectRatio", "xMidYMid meet");

				foreach (var stroke in signature.Strokes)
				{
					var strokeNode = htmlDocument.CreateElement("polyline");
					strokeNode.Attributes.Add("style", "fill:none;stroke:black;stroke-width:3");
					// Each point holds x at index 0 and y at index 1. Points (10,20) and (15,25)
					// become "10, 20 15, 25", which SVG reads as coordinate pairs.
					var pointsStr = string.Join(" ", stroke.Select(x => $"{x[0]}, {x[1]}").ToArray());
					strokeNode.Attributes.Add("points", pointsStr);
					svgNode.AppendChild(strokeNode);
				}

				node.AppendChild(svgNode);
			}
		}

		private void ProcessBarcode(HtmlNode node, HtmlDocument htmlDocument, IValueSource source, string barcodeFormat)
		{
			// The barcode encodes the value formatted with an empty format string. A null value
			// adds nothing, and a generator failure is logged and leaves the element without an
			// image.
			var value = source.ToFormattedString(string.Empty);
			if (value != null)
			{
				try
				{
					var barcodeNode = GetBarcodeAsPng(htmlDocument, barcodeFormat, value);
					node.ChildNodes.Add(barcodeNode);
				}
				catch (Exception ex)
				{
					_logger.LogError(ex, "Error caught creating barcode image, format={BarcodeFormat}, value={Value}", barcodeFormat, value);
				}
			}
		}

		private HtmlNode GetBarcodeAsPng(HtmlDocument document, string barcodeFormat, string value)
		{
			// The generator's result is used directly as the img src, and the image is stretched
			// to fill the element.
			var dataContents = _barcodeImageGenerator.ToHtmlImageContents(value, barcodeFormat);

			var imageNode = document.CreateElement("img");
			imageNode.Attributes.Add("src", dataContents);
			imageNode.Attributes.Add("style", "width: 100%; height: 100%;");

			return imageNode;
		}

		private void ProcessForEach(HtmlNode forEachHtmlNode, ICompositeNode<INode> formContextNode, HtmlDocument document)
		{
			var path = forEachHtmlNode.Attributes[ForEachAttribute].Value;

			try
			{
				// If FindNode throws, the element stays in place with its children unprocessed. A
				// path that resolves to something other than a composite node gives null; the
				// template element is still removed, so no rows are output.
				var listNode = _expressionEvaluator.FindNode(formContextNode, path) as ICompositeNode<INode>;
				var parentHtmlNode = forEachHtmlNode.ParentNode;
				// The previous sibling is captured before removal, so the clones land where the
				// template was. Each clone is inserted after the one before it, so three items end
				// up as clone1, clone2, clone3 in that spot.
				var previousSibling = forEachHtmlNode.PreviousSibling;
				parentHtmlNode.RemoveChild(forEachHtmlNode);

				if (listNode != null)
				{
					var childrenForProcessing = GetChildrenForProcessing(forEachHtmlNode, listNode);
					childrenForProcessing.ForEach(x =>
					{
						// Each clone is a deep copy of the detached template, walked with the list
						// item as context, so paths inside it resolve relative to that item.
						var clone = forEachHtmlNode.CloneNode(true);
						ProcessChildNodes(clone, x, document);
						parentHtmlNode.InsertAfter(clone, previousSibling);
						previousSibling = clone;
					});
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Caught exception processing list on path={ValuePath}, contextNode={ContextName}", path, formContextNode.Name);
			}
		}

		/// <summary>
		/// Start defaults to 0, and count to unlimited, when the attribute is missing or not an
		/// integer. With 10 children, start 2 and count 3 give indexes 2, 3 and 4. A start past the
		/// end, or a count of 0 or less, gives nothing. Each selected child must be a composite
		/// node for the cast.
		/// </summary>
		private IEnumerable<ICompositeNode<INode>> GetChildrenForProcessing(HtmlNode forEachHtmlNode, ICompositeNode<INode> listNode)
		{
			if (!int.TryParse(forEachHtmlNode.Attributes[ForEachStartAttribute]?.Value, out var start))
			{
				start = 0;
			}

			if (!int.TryParse(forEachHtmlNode.Attributes[ForEachCountAttribute]?.Value, out var count))
			{
				count = int.MaxValue;
			}

			return listNode.Children
				.Skip(start)
				.TakeWhile((_, i) => i < count)
				.Cast<ICompositeNode<INode>>();
		}

		private void ProcessIf(HtmlNode node, ICompositeNode<INode> contextNode, HtmlDocument htmlDocument)
		{
			var path = node.Attributes[IfPathAttribute].Value;
			var op = node.Attributes[IfOperatorAttribute]?.Value;
			var path2 = node.Attributes[IfPath2Attribute]?.Value;
			var value = node.Attributes[IfValueAttribute]?.Value;

			// Path2 and value are optional and passed through as given, and a missing operator
			// means equality.
			var spec = new ComparisonConditionSpec()
			{
				Path = path,
				Operator = GetOperator(op),
				Path2 = path2,
				Value = value
			};

			try
			{
				var condition = _predicateFactory.CreatePredicate(spec, contextNode);
				// The predicate is activated before its Value is read and deactivated afterwards.
				condition.Activate();

				// A true condition keeps the element and walks its children in the same context. A
				// false one removes the element with its whole subtree, so nothing inside it is
				// filled. On an exception the element stays, with its children unprocessed.
				if (condition.Value)
				{
					ProcessChildNodes(node, contextNode, htmlDocument);
				}
				else
				{
					node.ParentNode.RemoveChild(node);
				}

				condition.Deactivate();
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Caught exception parsing If spec, path={IfPath}, contextNode={ContextNode}", path, contextNode.Name);
			}
		}

		/// <summary>
		/// Maps the short operator codes, and an empty or missing code means eq. Any other code
		/// throws ArgumentException while the spec is being built, which is before the try in
		/// ProcessIf.
		/// </summary>
		private ComparisonConditionOperator GetOperator(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return ComparisonConditionOperator.Eq;
			}

			return str switch
			{
				"eq" => ComparisonConditionOperator.Eq,
				"ne" => ComparisonConditionOperator.Ne,
				"le" => ComparisonConditionOperator.Le,
				"lt" => ComparisonConditionOperator.Lt,
				"ge" => ComparisonConditionOperator.Ge,
				"gt" => ComparisonConditionOperator.Gt,
				_ => throw new ArgumentException(@"Invalid argument for ComparisonConditionOperator, received=" + str),
			};
		}

		/// <summary>
		/// A bad path is logged with the context node's name and reported as false, so the walk
		/// goes on.
		/// </summary>
		private bool TryGetValueSource(INode contextNode, string valuePath, out IValueSource source)
		{
			try
			{
				source = _valueSourceFactory.CreateExpressionValueSource(contextNode, valuePath);
				return true;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Caught exception finding value source on path={ValuePath}, contextNode={ContextName}", valuePath, contextNode.Name);
				source = null;
				return false;
			}
		}
	}
}
