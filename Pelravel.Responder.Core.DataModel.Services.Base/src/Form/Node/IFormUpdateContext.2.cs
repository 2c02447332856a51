/*
 * Form-specific update context that records whether a state change occurred and which entity
 * bindings changed.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

public interface IFormUpdateContext : IUpdateContext<IFormUpdateContext>
{
    bool IsStateChange { get; }

    void RecordStateChange();

    /// <summary>
    /// Exposed as an ISet, so each binding appears in it at most once.
    /// </summary>
    ISet<IBinding> EntityChanges { get; }

    void RecordEntityChange(IBinding? entityBinding);
}
