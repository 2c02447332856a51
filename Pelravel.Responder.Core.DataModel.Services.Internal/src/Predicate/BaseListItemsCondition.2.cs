/*
 * Builds one child condition per list item and reduces their values to one boolean by Any, All or
 * a count range. Activation subscribes to the list's value-changed event, builds the first set of
 * predicates, then calls the base activation. Each later list change rebuilds the predicates
 * through RefreshPredicates and then raises OnSourceChanged. Subclasses supply the per-item
 * predicates through CreatePredicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public abstract class BaseListItemsCondition : BaseCompositeCondition
{
  #region Fields and Properties

  protected readonly IInternalListField ListField;

  private readonly ConditionMatch _match;
  private readonly int? _min;
  private readonly int? _max;

  #endregion

  #region Constructors and Destructors

  protected BaseListItemsCondition(IInternalListField listField,
                                   ConditionMatch match,
                                   int? min,
                                   int? max
  )
  {
    ListField = listField;
    _match = match;
    _min = min;
    _max = max;
  }

  #endregion

  #region Other Methods

  protected override void ActivateInternal()
  {
    ListField.InternalValueChanged += RefreshPredicatesAndFire;

    // The predicates are built here, before base.ActivateInternal runs, so they match the list
    // items present at activation.
    UpdatePredicates();

    base.ActivateInternal();
  }

  public override void Deactivate()
  {
    base.Deactivate();

    ListField.InternalValueChanged -= RefreshPredicatesAndFire;
  }

  protected abstract IReadOnlyCollection<ICondition> CreatePredicates();

  protected void RefreshPredicatesAndFire(IFormUpdateContext context)
  {
    RefreshPredicates(UpdatePredicates);
    // Notifies only after the rebuild, so anything that re-evaluates sees predicates for the
    // current items.
    OnSourceChanged(context);
  }

  private void UpdatePredicates()
  {
    Predicates = CreatePredicates();
  }

  protected override bool Evaluate()
  {
    // With no list items, Any yields false and All yields true.
    switch (_match)
    {
      case ConditionMatch.Any:
        return Predicates.Any(p => p.Value);
      case ConditionMatch.All:
        return Predicates.All(p => p.Value);
      case ConditionMatch.Range:
        return RangeCheck();
      default:
        throw new ArgumentOutOfRangeException(nameof(_match), _match, null);
    }
  }

  private bool RangeCheck()
  {
    var count = Predicates.Count(p => p.Value);
    // A comparison with a null bound is false, so a null _min or _max leaves that side open; for
    // example, 3 true items with min 2 and max null pass.
    if (count < _min || count > _max)
    {
      return false;
    }

    return true;
  }

  #endregion

  #region Nested Types

  protected enum ConditionMatch
  {
    All = 0,
    Any = 1,
    Range = 2
  }

  #endregion
}
