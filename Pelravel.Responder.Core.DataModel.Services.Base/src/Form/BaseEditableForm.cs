/*
 * Adds a label, a dynamic timeline title, path lookup through an expression evaluator, JSON export
 * and a barcode-origin flag to the root form. The timeline title's ValueChanged is forwarded as
 * TimelineValueChanged, and the subscription moves whenever the title label is replaced. Path
 * lookups resolve against this form and either return null on error or filter the results to
 * entity sinks.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public abstract class BaseEditableForm<TChildInternal, TChildExternal>
  : BaseRootNode<TChildInternal, TChildExternal>,
    IEditableForm
  where TChildInternal : class, TChildExternal, IInternalField
  where TChildExternal : INode
{
  private readonly IIdentifiableSpec _identifier;
  private readonly IExpressionEvaluator _expressionEvaluator;
  private IDynamicLabel? _timelineFormTitle;
  public event EventHandler? TimelineValueChanged;
  private bool _isFromBarcode;

  protected BaseEditableForm(
    IIdentifiableSpec identifier,
    IReadOnlyCollection<TChildInternal> children,
    IExpressionEvaluator expressionEvaluator,
    ILogger<BaseEditableForm<TChildInternal, TChildExternal>> logger,
    IFormBehaviours? behaviours = null
  ) : base(identifier.Name, children, logger, behaviours)
  {
    _identifier = identifier;
    _expressionEvaluator = expressionEvaluator;
  }

  public IDynamicLabel? TimelineFormTitle
  {
    get => _timelineFormTitle;
    set
    {
      var oldValue = _timelineFormTitle;
      // Assigning an equal label does nothing, so no duplicate subscription is made.
      if (!Equals(_timelineFormTitle, value))
      {
        _timelineFormTitle = value;
        OnTimelineTitleUpdated(oldValue, value);
      }
    }
  }

  /// <summary>
  /// Requires TimelineFormTitle to be set; reading this while it is null throws.
  /// </summary>
  public string TimelineTitle => TimelineFormTitle!.Value;

  public string Label => _identifier.Label;

  public INode? FindNode(string path)
  {
    try
    {
      return _expressionEvaluator.FindNode(this, path);
    }
    catch
    {
      // Any evaluator error becomes null, so callers cannot tell a bad path from an unmatched one.
      return null;
    }
  }

  public bool IsFromBarcode => _isFromBarcode;

  protected IEnumerable<IEntitySink> FindMatchingSinks(params string[] paths)
  {
    // Evaluated lazily. Unlike FindNode, errors from the evaluator surface while the result is
    // enumerated, and nodes that are not IEntitySink are dropped.
    return paths
      .Select(path => _expressionEvaluator.FindNode(RootNode, path))
      .OfType<IEntitySink>();
  }

  private void OnTimelineTitleUpdated(
    IDynamicLabel? oldValue,
    IDynamicLabel? newValue
  )
  {
    if (oldValue is not null)
    {
      // Unhooking the old label stops a replaced title from still raising TimelineValueChanged.
      oldValue.ValueChanged -= OnTimelineValueChanged;
    }
    if (newValue is not null)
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
    // Fills a new, empty JObject through the base two-argument SaveValue.
    SaveValue(root, BindingType.Data);
    return root;
  }

  public void LoadValue(
    JToken root,
    NodeLoadOptions nodeLoadOptions,
    BindingType type,
    bool isFromBarcode
  )
  {
    // The flag and the load share one lock hold. The inner Update re-enters the same lock, so no
    // other locked update sees the flag without the loaded values.
    lock (Lock)
    {
      _isFromBarcode = isFromBarcode;
      LoadValue(root, nodeLoadOptions, type);
    }
  }
}
