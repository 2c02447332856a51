/*
 * Dependent-child condition for a multi-select child whose value is a collection of codes. It
 * passes the child source to the base and exposes the selected codes as ChildValues. The two
 * constructors take either a code-valued parent or a string filter value with a filterBy name, and
 * both forward their arguments unchanged to the base.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

#region Using Directives


#endregion

public class MultiselectDependentChildCondition : BaseDependentChildCondition
{
  #region Fields and Properties

  private readonly IValueSource<ICollection<Code>?> _childValueSource;

  /// <summary>
  /// Returns the collection as it is, so a null child value gives null here rather than an empty
  /// sequence.
  /// </summary>
  protected override IEnumerable<Code> ChildValues => _childValueSource.Value;

  #endregion

  #region Constructors and Destructors

  public MultiselectDependentChildCondition(IValueSource<ICollection<Code>?> childValueSource,
                                            IValueSource<Code?> parentValue
  )
    : base(childValueSource, parentValue)
  {
    _childValueSource = childValueSource;
  }

  public MultiselectDependentChildCondition(IValueSource<ICollection<Code>?> childValueSource,
                                            IValueSource<string?> parentFilterValue,
                                            string filterBy
  )
    : base(childValueSource, parentFilterValue, filterBy)
  {
    _childValueSource = childValueSource;
  }

  #endregion
}
