/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the text of a label,
 * given as an expression over a feature's attributes, and the rules for label conflicts.
 */
namespace Esri.ArcGISRuntime.Mapping.Labeling;

public abstract class LabelExpression
{
    protected LabelExpression(string expression)
    {
        Expression = expression;
    }

    public string Expression { get; }
}

public class SimpleLabelExpression : LabelExpression
{
    public SimpleLabelExpression(string simpleExpression) : base(simpleExpression)
    {
    }
}

public enum LabelDeconflictionStrategy
{
    None,
    Automatic,
    Static,
    Dynamic,
    DynamicNeverRemove
}

public enum LabelOverlapStrategy
{
    Allow,
    Avoid,
    Exclude,
    Automatic
}
