using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node
{
    /// <summary>
    /// Context object relevant to form updates
    /// </summary>
    public interface IFormUpdateContext : Updates.IUpdateContext<IFormUpdateContext>
    {
        /// <summary>
        /// Determine if state has changed and whether status updates should be issued.
        /// </summary>
        bool IsStateChange { get; }
        /// <summary>
        /// Triggers state change, which indicates whether we need status updates.
        /// </summary>
        void RecordStateChange();
        /// <summary>
        /// Get the entity bindings that have been subject to a change.
        /// </summary>
        ISet<IBinding> EntityChanges { get; }
        /// <summary>
        /// Report entity has been changed.
        /// </summary>
        void RecordEntityChange(IBinding entityBinding);
    }
}
