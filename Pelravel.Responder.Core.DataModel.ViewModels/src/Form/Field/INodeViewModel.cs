/*
 * Form data nodes form a tree through Parent, which is null at the root. Walking Parent upward
 * reaches the top composite node, and each node carries its own error state object for the UI.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public interface INodeViewModel : IFormContentViewModel
{
    /// <summary>
    /// Short (ish) name of this data node as it's used by case record instance data formatting.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Reference to the <see cref="ICompositeNodeViewModel" /> containing this node, or null if there is none.
    /// </summary>
    ICompositeNodeViewModel Parent { get; }

    /// <summary>
    /// Stores error state information for data node that can be shown in the UI.
    /// </summary>
    IBaseDataError ErrorInfo { get; }
}
