/*
 * Applies one condition spec to every item of a list field, building a predicate per item through
 * the predicate factory, and combines them by Any, All or a count range. The constructor maps the
 * public match enum to the base class's protected one. The base calls CreatePredicates at
 * activation and again on each list change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives

#endregion

public class ListChildrenCondition : BaseListItemsCondition
{
  #region Fields and Properties

  private readonly IConditionSpec _childSpec;
  private readonly IInternalListField _listField;
  private readonly IPredicateFactory _predicateFactory;

  #endregion

  #region Constructors and Destructors

  public ListChildrenCondition(IPredicateFactory predicateFactory,
                               IConditionSpec childSpec,
                               IInternalListField listField,
                               ListChildrenConditionMatch match,
                               int? min,
                               int? max
  )
    : base(listField, ConvertCondition(match), min, max)
  {
    _predicateFactory = predicateFactory;
    _childSpec = childSpec;
    // The same list field is also held by the base as ListField.
    _listField = listField;
  }

  #endregion

  #region Other Methods

  protected override IReadOnlyCollection<ICondition> CreatePredicates()
  {
    // Makes new predicates for all current items on each call, so an added item gets its own
    // predicate; an empty list gives an empty collection.
    return _listField.Contents.Select(x => _predicateFactory.CreatePredicate(_childSpec, x)).ToList();
  }

  private static ConditionMatch ConvertCondition(ListChildrenConditionMatch match)
  {
    switch (match)
    {
      case ListChildrenConditionMatch.Any:
        return ConditionMatch.Any;
      case ListChildrenConditionMatch.All:
        return ConditionMatch.All;
      case ListChildrenConditionMatch.Range:
        return ConditionMatch.Range;
      default:
        // A match value outside the three mapped cases makes construction throw.
        throw new ArgumentOutOfRangeException(nameof(match), match, null);
    }
  }

  #endregion
}
