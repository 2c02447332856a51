/*
 * Immutable pair naming the target form and its id, both set once in the constructor.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public class EntityExistingFormResult
    {
        public EntityExistingFormResult(string targetFormName, string targetFormId)
        {
            TargetFormName = targetFormName;
            TargetFormId = targetFormId;
        }

        public string TargetFormName { get; }
        
        public string TargetFormId { get; }
    }
}
