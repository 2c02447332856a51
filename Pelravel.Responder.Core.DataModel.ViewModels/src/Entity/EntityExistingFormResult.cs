/*
 * Carries the name and id of an existing target form as immutable values.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity;

public class EntityExistingFormResult(string targetFormName, string targetFormId)
{
    public string TargetFormName { get; } = targetFormName;
    public string TargetFormId { get; } = targetFormId;
}
