/*
 * Composite node interfaces: the base has a children-activated event, and the generic form exposes
 * typed internal children.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

public interface IInternalCompositeNode : IInternalNode
{
    event InternalUpdateEvent<IFormUpdateContext> InternalChildrenActivated;
}

/// <summary>
/// TChildInternal is covariant, so an IInternalCompositeNode&lt;IInternalField&gt; also serves as
/// an IInternalCompositeNode&lt;IInternalNode&gt;.
/// </summary>
public interface IInternalCompositeNode<out TChildInternal> : IInternalCompositeNode
    where TChildInternal: IInternalNode
{
    IReadOnlyCollection<TChildInternal> ChildrenInternal { get; }
}
