/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: how a layer's
 * features are labelled: the text expression and symbol, placement, conflict rules, scale range,
 * priority and which features (a where clause).
 */
using Esri.ArcGISRuntime.ArcGISServices;
using Esri.ArcGISRuntime.Mapping.Labeling;
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.Mapping;

public class LabelDefinition
{
    public LabelDefinition(LabelExpression expression, TextSymbol textSymbol)
    {
        Expression = expression;
        TextSymbol = textSymbol;
    }

    public LabelExpression Expression { get; }

    public TextSymbol TextSymbol { get; set; }

    public LabelingPlacement Placement { get; set; }

    public string? WhereClause { get; set; }

    public LabelDeconflictionStrategy DeconflictionStrategy { get; set; }

    public LabelOverlapStrategy FeatureInteriorOverlapStrategy { get; set; }

    public double MinScale { get; set; }

    public double MaxScale { get; set; }

    public int Priority { get; set; }
}
