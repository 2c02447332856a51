/*
 * Composes a pipeline map icon as SVG text by loading SVG fragments that are embedded as resources
 * in this assembly and grafting chosen groups into a base document. ToSvg appends the highlight,
 * shape, border and image layers in that order, so later layers paint over earlier ones. Fill and
 * vertical-offset attributes are created on the target document and set on each imported node.
 * Loading and grafting failures are printed to the console and the layer is skipped, which leaves
 * a partial icon rather than an error.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Pelravel.Responder.Core.Mapping.Util.ArcGis.Icons;

public static class MapIconSvgProducer
{
    public static string ToSvg(this PipelineMapIconDefinition iconDefinition)
    {
        XmlDocument svg = LoadBaseIcon();
        LoadHighlightLayer(svg, iconDefinition);
        LoadShapeLayer(svg, iconDefinition);
        LoadBorderLayer(svg, iconDefinition);
        LoadIconLayer(svg, iconDefinition);
        // Returns the serialised markup of the whole document, ready for
        // GenerateDrawingGroupFromSvg.
        return svg.InnerXml;
    }

    private static XmlDocument? LoadBaseIcon()
    {
        return LoadXmlDocument(MapIconUtil.BaseIconPath());
    }

    private static void LoadBorderLayer(XmlDocument svg, PipelineMapIconDefinition iconDefinition)
    {
        if (iconDefinition.Border)
        {
            XmlDocument? layer = LoadXmlDocument(MapIconUtil.BorderPath(iconDefinition.Shape));
            XmlNode? pNode = GetElementById(layer, "border");
            LoadSvgLayer(svg, pNode);
        }
    }

    private static void LoadSelectedTail(XmlDocument svg)
    {
        XmlDocument? layer = LoadXmlDocument(MapIconUtil.SelectedTailPath());
        XmlNode? pNode = GetElementById(layer, "pin");
        LoadSvgLayer(svg, pNode);
    }

    private static void LoadHighlightLayer(XmlDocument svg, PipelineMapIconDefinition iconDefinition)
    {
        if (iconDefinition.Highlight)
        {
            XmlDocument? layer = LoadXmlDocument(MapIconUtil.HighlightPath(iconDefinition.Shape));
            XmlNode? pNode = GetElementById(layer, "frame");
            LoadSvgLayer(svg, pNode);
        }
    }

    private static void LoadShapeLayer(XmlDocument svg, PipelineMapIconDefinition iconDefinition)
    {
        XmlDocument? layer = LoadXmlDocument(MapIconUtil.ShapePath(iconDefinition.Shape));
        XmlNode? pNode = GetElementById(layer, "frame");
        // Position already offset in imported path
        LoadSvgLayer(svg, pNode!.FirstChild!, CreateFillAttribute(svg, iconDefinition.ShapeColour.Hex)!);
    }

    private static void LoadIconLayer(XmlDocument svg, PipelineMapIconDefinition iconDefinition)
    {
        XmlDocument? layer = LoadXmlDocument(MapIconUtil.ImagePath(iconDefinition.Image));
        XmlNode? xNode = GetElementById(layer, "content");
        // The image's "content" group gets a fill style and, when the shape's image offset is
        // positive, a translate transform.
        LoadSvgLayer(svg, xNode, CreateFillAttribute(svg, iconDefinition.ImageColour.Hex),
            CreateIconYOffsetAttribute(svg, iconDefinition)!);
    }

    /// <summary>
    /// A missing resource gives a null stream, and Load then throws. Any such failure is printed
    /// and returns null instead of a document.
    /// </summary>
    private static XmlDocument? LoadXmlDocument(string path)
    {
        try
        {
            XmlDocument? doc = new();
            using Stream? stream = LoadResource(path);
            doc.Load(stream);
            return doc;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }

        return null;
    }

    private static Stream? LoadResource(string path)
    {
        try
        {
            Assembly? assembly = Assembly.GetAssembly(typeof(MapIconSvgProducer));
            // Manifest resource names take the form "<assembly simple name>.<path>", so the path
            // must use the dotted form in which the resource was embedded.
            string resourceName = assembly.GetName().Name + "." + path;
            return assembly.GetManifestResourceStream(resourceName);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }

        return null;
    }

    /// <summary>
    /// Set document to generate and optional attributes of new node through link array.
    /// </summary>
    private static void LoadSvgLayer(XmlDocument svg, XmlNode layer, params XmlAttribute[] att)
    {
        try
        {
            if (layer != null)
            {
                // ImportNode makes a deep copy owned by the target document; a node from another
                // document cannot be appended directly. Each attribute given replaces the value of
                // an attribute with the same name, or is appended if there is none. Null
                // attributes are skipped.
                XmlNode newNode = svg.ImportNode(layer, true);
                foreach (XmlAttribute xAtt in att.Where(x => x != null))
                {
                    XmlAttribute? attr = newNode.Attributes?.OfType<XmlAttribute>().FirstOrDefault(x => x.Name == xAtt.Name);
                    if (attr != null)
                    {
                        attr.Value = xAtt.Value;
                    }
                    else
                    {
                        newNode.Attributes?.Append(xAtt);
                    }
                }

                // The layer is added as the last child of the root element, which puts it on top
                // of the layers added before it.
                svg.DocumentElement?.AppendChild(newNode);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private static XmlAttribute? CreateFillAttribute(XmlDocument svg, string hex)
    {
        XmlAttribute? fillAtt = svg.CreateAttribute("style");
        // Replaces the whole style attribute of the imported node, so any other style properties
        // it had are not kept.
        fillAtt.Value = "fill:" + hex;
        return fillAtt;
    }

    private static XmlAttribute? CreateIconYOffsetAttribute(XmlDocument svg, PipelineMapIconDefinition iconDefinition)
    {
        int offset = MapIconUtil.ImageOffset(iconDefinition.Shape);
        return CreateYOffsetAttribute(svg, offset);
    }

    private static XmlAttribute? CreateYOffsetAttribute(XmlDocument svg, int yOffset)
    {
        // For example, an offset of 6 gives transform="translate(0 6)". Zero or a negative value
        // gives null, and LoadSvgLayer filters that out, leaving the node's own transform in
        // place.
        if (yOffset > 0)
        {
            XmlAttribute? offsetAtt = svg.CreateAttribute("transform");
            offsetAtt.Value = $"translate(0 {yOffset})";
            return offsetAtt;
        }

        return null;
    }

    private static XmlNode? GetElementById(XmlDocument doc, string id)
    {
        // Finds the first <g> element anywhere in the document whose id attribute matches, with no
        // DTD needed, unlike XmlDocument.GetElementById.
        return doc.GetElementsByTagName("g").OfType<XmlNode>().FirstOrDefault(x => x.Attributes != null && x.Attributes["id"]?.Value == id);
    }
}
