using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that may be bound to an external workflow system.
/// </summary>
public interface IBoundPrimitiveField : IPrimitiveField
{
    WorkflowBinding? WorkflowBinding { get; }

    bool IsBoundToPath(string path);

    bool HasBindingMatchingPath(ISet<string> paths, out string matchingPath);
}
