/*
 * Base of the rich-text tree. Each node owns an attribute collection and a BaseNodeCollection of
 * children that sets each added child's Parent, so the tree can be walked upwards. Nodes are built
 * empty, from an HTML node or from a XAML XmlNode, and are written out by the three abstract
 * writers, which subclasses implement using the shared child-writing helpers here. The same tree
 * is mapped for XmlSerializer, with the attributes stored as one string and the children stored as
 * typed elements.
 */
using System.Collections;
using System.IO;
using System.Web.UI;
using System.Xml;
using System.Xml.Serialization;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;

/// <summary>
/// XmlInclude registers every concrete node type, so XmlSerializer accepts each of them wherever a
/// BaseNode is declared.
/// </summary>
[XmlInclude(typeof(ResponderBlockquote))]
[XmlInclude(typeof(ResponderHeading))]
[XmlInclude(typeof(ResponderHyperlink))]
[XmlInclude(typeof(ResponderLineBreak))]
[XmlInclude(typeof(ResponderList))]
[XmlInclude(typeof(ResponderListItem))]
[XmlInclude(typeof(ResponderParagraph))]
[XmlInclude(typeof(ResponderSpan))]
[XmlInclude(typeof(ResponderText))]
[XmlInclude(typeof(ResponderInlineTag))]
public abstract class BaseNode
{
    protected BaseNode()
    {
        Attributes = new ResponderAttributeCollection();
        Children = new BaseNodeCollection(parent: this);
    }

    protected BaseNode(HtmlNode htmlNode)
    {
        Attributes = ResponderAttributeCollection.FromHtmlAttributes(htmlNode.Attributes);
        // Child HTML nodes are converted first and then added through the collection, which points
        // each child's Parent at this node.
        Children = new BaseNodeCollection(parent: this, HtmlToResponder.ToResponderNodes(htmlNode.ChildNodes));
    }

    protected BaseNode(XmlNode xmlNode)
    {
        Attributes = ResponderAttributeCollection.FromXamlAttributes(xmlNode.Attributes);
        Children = new BaseNodeCollection(parent: this, XamlToResponder.ToResponderNodes(xmlNode.ChildNodes));
    }

    [XmlIgnore]
    public BaseNode? Parent { get; set; }

    [XmlIgnore]
    public ResponderAttributeCollection Attributes { get; set; }

    /// <summary>
    /// The serialized form of Attributes is a single string attribute, converted through
    /// ResponderAttributeCollection in both directions.
    /// </summary>
    [XmlAttribute(AttributeName = "Attributes")]
    public string AttributesValue
    {
        get => Attributes.ToString();
        set => Attributes = ResponderAttributeCollection.FromString(value);
    }

    /// <summary>
    /// XmlSerializer reads this NameSpecified property and leaves out the Attributes XML attribute
    /// when there are no attributes.
    /// </summary>
    [XmlIgnore]
    public bool AttributesValueSpecified => Attributes.Attributes.Count > 0;

    // ReSharper disable StringLiteralTypo
    [XmlElement(typeof(ResponderBlockquote), ElementName = "Blockquote")]
    [XmlElement(typeof(ResponderHeading), ElementName = "Heading")]
    [XmlElement(typeof(ResponderHyperlink), ElementName = "Hyperlink")]
    [XmlElement(typeof(ResponderLineBreak), ElementName = "LineBreak")]
    [XmlElement(typeof(ResponderList), ElementName = "List")]
    [XmlElement(typeof(ResponderListItem), ElementName = "ListItem")]
    [XmlElement(typeof(ResponderParagraph), ElementName = "Paragraph")]
    [XmlElement(typeof(ResponderSpan), ElementName = "Span")]
    [XmlElement(typeof(ResponderText), ElementName = "Text")]
    [XmlElement(typeof(ResponderInlineTag), ElementName = "Tag")]
    public BaseNodeCollection Children { get; set; }

    /// <summary>
    /// Attributes are written before children because an XML writer cannot add attributes to an
    /// element once its content has begun.
    /// </summary>
    protected void WriteXamlNodeValues(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteXamlAttributes(GetXamlAttributes(lightMode));
        WriteXamlChildren(xamlWriter, Children, lightMode);
    }

    /// <summary>
    /// Converts the stored attributes to XAML form and then lets subclasses add or overwrite
    /// entries in the same dictionary.
    /// </summary>
    protected Dictionary<string, string> GetXamlAttributes(bool lightMode)
    {
        var attributes = Attributes.ToXamlAttributes(lightMode);
        AppendCustomXamlAttributes(attributes, lightMode);
        return attributes;
    }

    protected virtual void AppendCustomXamlAttributes(Dictionary<string, string> attributes, bool lightMode) { }

    /// <summary>
    /// The default writes each child as it is, and subclasses override this to apply block or
    /// inline wrapping.
    /// </summary>
    protected virtual void WriteXamlChildren(XmlTextWriter xamlWriter, IEnumerable<BaseNode> children, bool lightMode)
    {
        children.ForEach(child => child.WriteXamlNode(xamlWriter, lightMode));
    }

    protected Dictionary<string, string> GetHtmlAttributes()
    {
        return Attributes.ToHtmlAttributes();
    }

    protected static void WriteHtmlChildren(HtmlTextWriter htmlWriter, IEnumerable<BaseNode> children)
    {
        children.ForEach(child => child.WriteHtmlNode(htmlWriter));
    }

    protected static void WritePlainTextChildren(StringWriter stringWriter, IEnumerable<BaseNode> children)
    {
        children.ForEach(child => child.WritePlainTextNode(stringWriter));
    }

    // ReSharper restore StringLiteralTypo

    public abstract void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode);
    public abstract void WriteHtmlNode(HtmlTextWriter htmlWriter);
    public abstract void WritePlainTextNode(StringWriter stringWriter);
}

/// <summary>
/// A child list that keeps Parent links: Add and Insert set the item's Parent to the owning node
/// before storing it.
/// </summary>
public class BaseNodeCollection : IList<BaseNode>
{
    private readonly List<BaseNode> _nodes;

    public BaseNodeCollection(BaseNode parent)
    {
        Parent = parent;
        _nodes = new List<BaseNode>();
    }

    public BaseNodeCollection(BaseNode parent, IEnumerable<BaseNode> nodes)
    {
        Parent = parent;
        _nodes = new List<BaseNode>();
        // Each node goes through Add, so its Parent is set and null entries are skipped.
        nodes.ForEach(Add);
    }

    [XmlIgnore]
    public BaseNode Parent { get; }

    public BaseNode this[int index]
    {
        get => _nodes[index];
        set => _nodes[index] = value;
    }

    public int Count => _nodes.Count;

    public bool IsReadOnly => false;

    public void Add(BaseNode item)
    {
        // Appending is an insert at the end, so Parent assignment happens only in Insert.
        Insert(Count, item);
    }

    public void Insert(int index, BaseNode? item)
    {
        // A null item is ignored rather than stored, so Count grows only for real nodes.
        if (item is null)
        {
            return;
        }

        item.Parent = Parent;
        _nodes.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
        _nodes.RemoveAt(index);
    }

    public bool Remove(BaseNode item)
    {
        return _nodes.Remove(item);
    }

    public void Clear()
    {
        _nodes.Clear();
    }

    public bool Contains(BaseNode item)
    {
        return _nodes.Contains(item);
    }

    public void CopyTo(BaseNode[] array, int arrayIndex)
    {
        _nodes.CopyTo(array, arrayIndex);
    }

    public int IndexOf(BaseNode item)
    {
        return _nodes.IndexOf(item);
    }

    public IEnumerator<BaseNode> GetEnumerator()
    {
        return _nodes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
