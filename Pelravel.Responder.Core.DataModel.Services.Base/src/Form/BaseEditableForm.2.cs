/*
 * Implements the root of an editable form: it ties the form's spec identity to an expression
 * evaluator for path lookups and to a dynamic timeline title label. Assigning TimelineFormTitle
 * moves the ValueChanged subscription from the old label to the new one, so TimelineValueChanged
 * relays events from whichever label is current. ConvertToJson writes the tree through the base
 * SaveValue into a new JObject. LoadValue records whether the data came from a barcode and then
 * defers to the base LoadValue, both under the shared Lock.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public abstract class BaseEditableForm<TChildInternal, TChildExternal> : BaseRootNode<TChildInternal, TChildExternal>, IEditableForm
    where TChildInternal : class, TChildExternal, IInternalField
    where TChildExternal : INode
{
    protected BaseEditableForm(
        IIdentifiableSpec identifier,
        IReadOnlyCollection<TChildInternal> children,
        IExpressionEvaluator expressionEvaluator,
        ILogger<BaseEditableForm<TChildInternal, TChildExternal>> logger,
        IFormBehaviours? behaviours = null) : base(identifier.Name, children, logger, behaviours)
    {
        _identifier = identifier;
        _expressionEvaluator = expressionEvaluator;
    }

    private readonly IIdentifiableSpec _identifier;
    private readonly IExpressionEvaluator _expressionEvaluator;
    private bool _isFromBarcode;

    private IDynamicLabel _timelineFormTitle;
    public IDynamicLabel? TimelineFormTitle
    {
        get => _timelineFormTitle;
        set
        {
            var oldVal = _timelineFormTitle;
            // The Equals check stops a reassignment of the same label from detaching and
            // reattaching its handler. oldVal is captured before the field is overwritten so the
            // unsubscribe targets the previous label.
            if (!Equals(_timelineFormTitle, value))
            {
                _timelineFormTitle = value;
                OnTimelineTitleUpdated(oldVal, value);
            }
        }
    }
    public string TimelineTitle => TimelineFormTitle.Value;
    public event EventHandler? TimelineValueChanged;

    public string Label => _identifier.Label;

    /// <summary>
    /// Any exception thrown by the evaluator while resolving the path is swallowed and turned into
    /// null, so callers must check the result.
    /// </summary>
    public INode FindNode(string path)
    {
        try
        {
            return _expressionEvaluator.FindNode(this, path);
        }
        catch
        {
            return null;
        }
    }

    public bool IsFromBarcode => _isFromBarcode;

    protected IEnumerable<IEntitySink> FindMatchingSinks(params string[] paths)
    {
        // The lookup starts from RootNode rather than this. Paths that resolve to null or to a
        // node that is not an IEntitySink are dropped by OfType. Unlike FindNode, exceptions from
        // the evaluator are not caught here.
        return paths.Select(path => _expressionEvaluator.FindNode(RootNode, path)).OfType<IEntitySink>();
    }

    private void OnTimelineTitleUpdated(IDynamicLabel? oldValue, IDynamicLabel? newValue)
    {
        if (oldValue != null)
        {
            oldValue.ValueChanged -= OnTimelineValueChanged;
        }

        if (newValue != null)
        {
            newValue.ValueChanged += OnTimelineValueChanged;
        }
    }

    private void OnTimelineValueChanged(object? sender, EventArgs e)
    {
        TimelineValueChanged?.Invoke(sender, e);
    }

    public JToken ConvertToJson()
    {
        var root = new JObject();

        // SaveValue receives the default value of BindingType, so export uses that binding rather
        // than one chosen by the caller.
        SaveValue(root, default(BindingType));

        return root;
    }

    public void LoadValue(JToken root, NodeLoadOptions nodeLoadOptions, BindingType type, bool isFromBarcode)
    {
        lock (Lock)
        {
            // The flag is set inside the same lock and before the load starts, so anything that
            // reads IsFromBarcode during this load sees the value passed for it.
            _isFromBarcode = isFromBarcode;
            LoadValue(root, nodeLoadOptions, type);
        }
    }
}
