/*
 * Fills an HTML print template from a form. The template is loaded and walked depth-first from the
 * document root with the form's root node as context, and the result is saved to a new stream
 * rewound to the start. An element with data-value receives a formatted value, a signature drawing
 * or a barcode image. A data-for-each element is cloned once per child of a list node, and each
 * clone is resolved against that child. A data-if-path element is kept and processed, or removed,
 * depending on a comparison predicate. Exceptions raised while resolving a value path, a list, a
 * condition or a barcode are caught and logged, so the rest of the template is still processed.
 */
using HtmlAgilityPack;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

using System.Linq;

using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Printing;

public class HtmlTemplateParser : IHtmlTemplateParser
{
    private readonly ILogger<HtmlTemplateParser> _logger;

    private readonly IExpressionEvaluator _expressionEvaluator;

    private readonly IValueSourceFactory _valueSourceFactory;

    private readonly IPredicateFactory _predicateFactory;

    private readonly IBarcodeImageGenerator _barcodeImageGenerator;

    /// <summary>
    /// Path of the value to print, resolved against the current context node.
    /// </summary>
    private const string ValueAttribute = "data-value";

    /// <summary>
    /// Format string passed to ToFormattedString; when the attribute is missing an empty format is
    /// used.
    /// </summary>
    private const string FormatAttribute = "data-format";

    private const string ForEachAttribute = "data-for-each";

    /// <summary>
    /// Optional integer offset into the list's children.
    /// </summary>
    private const string ForEachStartAttribute = "data-for-each-start";

    /// <summary>
    /// Optional maximum number of children to emit; when it is missing or not numeric there is no
    /// limit.
    /// </summary>
    private const string ForEachCountAttribute = "data-for-each-count";

    private const string IfPathAttribute = "data-if-path";

    /// <summary>
    /// Right-hand side of the comparison, given either as a second path or as the literal in
    /// data-if-value.
    /// </summary>
    private const string IfPath2Attribute = "data-if-path2";

    private const string IfValueAttribute = "data-if-value";

    /// <summary>
    /// Short comparison code such as eq or lt; GetOperator maps it to an operator.
    /// </summary>
    private const string IfOperatorAttribute = "data-if-operator";

    /// <summary>
    /// When present on a value element, the value is drawn as a barcode in this format instead of
    /// being written as text.
    /// </summary>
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

    public Stream ParseTemplate(Stream template, IForm form)
    {
        var document = new HtmlDocument();
        document.Load(template);
        Process(document, form);

        var stream = new MemoryStream();
        document.Save(stream);
        // Rewinds the stream so the caller reads the saved HTML from its first byte.
        stream.Position = 0;
        return stream;
    }

    public void Process(HtmlDocument document, IForm form)
    {
        ProcessChildNodes(document.DocumentNode, form.RootNode as IRootNode<INode>, document);
    }

    private void ProcessChildNodes(HtmlNode node, ICompositeNode<INode> contextNode, HtmlDocument htmlDocument)
    {
        // Iterates over a copy of the child list, because for-each and if handling insert and
        // remove siblings under this same parent while the loop runs.
        foreach (var htmlNode in node.ChildNodes.ToList())
        {
            ProcessNode(htmlNode, contextNode, htmlDocument);
        }
    }

    private void ProcessNode(HtmlNode node, ICompositeNode<INode> contextNode, HtmlDocument htmlDocument)
    {
        var attributes = node.Attributes;

        // Only one directive is handled per element, checked in this order. An element with both
        // data-value and data-if-path is treated only as a value, and a value element's children
        // are never walked.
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

    private void ProcessValue(HtmlNode node, ICompositeNode<INode> contextNode, HtmlDocument htmlDocument)
    {
        var attributes = node.Attributes;
        var valuePath = attributes[ValueAttribute].Value;

        if (TryGetValueSource(contextNode, valuePath, out var source))
        {
            // A barcode format takes precedence over a signature source, so a signature value with
            // this attribute is printed as a barcode of its formatted string.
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

            var format = attributes[FormatAttribute]?.Value ?? string.Empty;

            // Only the element's first direct text child is replaced and its other children stay.
            // If there is no text child, one is appended.
            var textNode = node.SelectSingleNode("text()") as HtmlTextNode;

            if (textNode == null)
            {
                textNode = htmlDocument.CreateTextNode();
                node.AppendChild(textNode);
            }

            // The formatted value is HTML-encoded, and a null result is written as empty text.
            textNode.Text = System.Net.WebUtility.HtmlEncode(source.ToFormattedString(format) ?? string.Empty);
        }
    }

    private void ProcessSignature(HtmlNode node, HtmlDocument htmlDocument, IValueSource<SignatureValue?> source)
    {
        // Nothing is appended when the signature has no value.
        if (source.Value.HasValue)
        {
            var signature = source.Value.Value;
            var svgElement = htmlDocument.CreateElement("svg");
            // The view box matches the capture area's size. With 100% width and height and
            // xMidYMid meet, the drawing is scaled to its container and centred without
            // distortion.
            var viewBox = $"0 0 {signature.AvailableWidth} {signature.AvailableHeight}";
            svgElement.Attributes.Add("viewBox", viewBox);
            svgElement.Attributes.Add("width", "100%");
            svgElement.Attributes.Add("height", "100%");
            svgElement.Attributes.Add("preserveAspectRatio", "xMidYMid meet");

            foreach (var stroke in signature.Strokes)
            {
                var polylineElement = htmlDocument.CreateElement("polyline");
                polylineElement.Attributes.Add("style", "fill:none;stroke:black;stroke-width:3");
                // The first two entries of each point are used as x and y: a stroke
                // [[10,20],[30,40]] becomes the points "10, 20 30, 40".
                var points = string.Join(" ", stroke.Select(x => $"{x[0]}, {x[1]}").ToArray());
                polylineElement.Attributes.Add("points", points);
                svgElement.AppendChild(polylineElement);
            }

            node.AppendChild(svgElement);
        }
    }

    private void ProcessBarcode(HtmlNode node, HtmlDocument htmlDocument, IValueSource source, string barcodeFormat)
    {
        // The barcode encodes the value rendered with an empty format; a null string produces no
        // image.
        var value = source.ToFormattedString(string.Empty);
        if (value != null)
        {
            // An error from the generator is logged and the element is left without an image, so
            // one bad value does not stop the rest of the template.
            try
            {
                var image = GetBarcodeAsPng(htmlDocument, barcodeFormat, value);
                node.ChildNodes.Add(image);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error caught creating barcode image, format={BarcodeFormat}, value={Value}",
                    barcodeFormat, value);
            }
        }
    }

    private HtmlNode GetBarcodeAsPng(HtmlDocument document, string barcodeFormat, string value)
    {
        // The generator's result is used unchanged as the image source, and the image is sized to
        // fill its container.
        var contents = _barcodeImageGenerator.ToHtmlImageContents(value, barcodeFormat);

        var element = document.CreateElement("img");
        element.Attributes.Add("src", contents);
        element.Attributes.Add("style", "width: 100%; height: 100%;");

        return element;
    }

    private void ProcessForEach(HtmlNode forEachHtmlNode, ICompositeNode<INode> formContextNode, HtmlDocument document)
    {
        var valuePath = forEachHtmlNode.Attributes[ForEachAttribute].Value;

        try
        {
            // The lookup and cast run before the template element is removed, so a failure here
            // leaves that element in place, unexpanded.
            var listNode = (ICompositeNode<INode>)_expressionEvaluator.FindNode(formContextNode, valuePath);
            var parentHtmlNode = forEachHtmlNode.ParentNode;
            // The previous sibling is captured before removal, so the clones can be inserted where
            // the template element stood.
            var previousSibling = forEachHtmlNode.PreviousSibling;
            parentHtmlNode.RemoveChild(forEachHtmlNode);

            // A null list removes the element and inserts nothing in its place.
            if (listNode != null)
            {
                foreach (var childNode in GetChildrenForProcessing(forEachHtmlNode, listNode))
                {
                    // Each child gets a deep clone. Only the clone's children are processed, so
                    // its own data-for-each attribute is not expanded again.
                    var cloned = forEachHtmlNode.CloneNode(true);
                    ProcessChildNodes(cloned, childNode, document);
                    parentHtmlNode.InsertAfter(cloned, previousSibling);
                    // Moving the anchor forward keeps the clones in list order: children A, B and
                    // C appear as A, B, C.
                    previousSibling = cloned;
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Caught exception processing list on path={ValuePath}, contextNode={ContextName}", valuePath,
                formContextNode.Name);
        }
    }

    private IEnumerable<ICompositeNode<INode>> GetChildrenForProcessing(HtmlNode forEachHtmlNode, ICompositeNode<INode> listNode)
    {
        var startAttribute = forEachHtmlNode.Attributes[ForEachStartAttribute]?.Value;
        var countAttribute = forEachHtmlNode.Attributes[ForEachCountAttribute]?.Value;
        // A missing or non-numeric start means 0.
        if (!int.TryParse(startAttribute, out var start))
        {
            start = 0;
        }

        if (!int.TryParse(countAttribute, out var count))
        {
            count = int.MaxValue;
        }

        // TakeWhile's index counts from the first child after the skip. With 10 children, start 2
        // and count 3 give children 2, 3 and 4; start 8 with no count gives 8 and 9.
        return listNode.Children!.Skip(start).TakeWhile((_, i) => i < count).Cast<ICompositeNode<INode>>();
    }

    private void ProcessIf(HtmlNode node, ICompositeNode<INode> contextNode, HtmlDocument htmlDocument)
    {
        var ifPath = node.Attributes[IfPathAttribute].Value;
        var ifOp = node.Attributes[IfOperatorAttribute]?.Value;
        var ifPath2 = node.Attributes[IfPath2Attribute]?.Value;
        var ifValue = node.Attributes[IfValueAttribute]?.Value;

        var conditionSpec = new ComparisonConditionSpec
        {
            Path = ifPath,
            Operator = GetOperator(ifOp),
            Path2 = ifPath2,
            Value = ifValue
        };

        try
        {
            // The predicate is activated only long enough to read its current value, and is then
            // deactivated.
            var predicate = _predicateFactory.CreatePredicate(conditionSpec, contextNode);
            predicate.Activate();
            if (predicate.Value)
            {
                // A true condition keeps the element and processes its children in the same
                // context; a false one removes the element together with its subtree.
                ProcessChildNodes(node, contextNode, htmlDocument);
            }
            else
            {
                node.ParentNode.RemoveChild(node);
            }

            predicate.Deactivate();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Caught exception parsing If spec, path={IfPath}, contextNode={ContextNode}", ifPath,
                contextNode.Name);
        }
    }

    private ComparisonConditionOperator GetOperator(string? str)
    {
        // A missing or empty operator means equality; any code other than the six listed throws
        // ArgumentException.
        if (string.IsNullOrEmpty(str))
        {
            return ComparisonConditionOperator.Equals;
        }

        return str switch
        {
            "eq" => ComparisonConditionOperator.Equals,
            "ne" => ComparisonConditionOperator.NotEquals,
            "le" => ComparisonConditionOperator.LessThanOrEqual,
            "lt" => ComparisonConditionOperator.LessThan,
            "ge" => ComparisonConditionOperator.GreaterThanOrEqual,
            "gt" => ComparisonConditionOperator.GreaterThan,
            _ => throw new ArgumentException($"Invalid argument for {nameof(ComparisonConditionOperator)}, received=" + str),
        };
    }

    private bool TryGetValueSource(INode contextNode, string valuePath, out IValueSource source)
    {
        try
        {
            // Any exception from building the value source is logged and reported as false with a
            // null source, so ProcessValue leaves the element untouched.
            source = _valueSourceFactory.CreateExpressionValueSource(contextNode, valuePath);
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Caught exception finding value source on path={ValuePath}, contextNode={ContextName}",
                valuePath, contextNode.Name);
            source = null;
            return false;
        }
    }
}
