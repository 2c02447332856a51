/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: what a layer's popup
 * shows: a title, a description and labelled fields.
 */
namespace Esri.ArcGISRuntime.Mapping.Popups;

public class PopupDefinition
{
    public string? Title { get; set; }

    public string? Description { get; set; }

    public IList<PopupField> Fields { get; } = new List<PopupField>();
}

public class PopupField
{
    public string? FieldName { get; set; }

    public string? Label { get; set; }
}
