/*
 * Describes one BOLO field by id and label. The generic form adds a function that is called each
 * time the value is needed, not stored once.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Fields;

public abstract class BaseBoloFieldInfo<TValue> : BaseBoloFieldInfo
{
    protected BaseBoloFieldInfo(string id, string label, Func<TValue> valueFunc) : base(id, label)
    {
        ValueFunc = valueFunc;
    }

    public Func<TValue> ValueFunc { get; }
}

public abstract class BaseBoloFieldInfo
{
    protected BaseBoloFieldInfo(string id, string label)
    {
        Id = id;
        Label = label;
    }

    public string Id { get; }
    public string Label { get; }
}
