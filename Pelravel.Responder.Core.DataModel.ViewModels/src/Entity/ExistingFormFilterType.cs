/*
 * Names the two ways of filtering existing forms: by master entity or by workflow binding.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public enum ExistingFormFilterType
    {
        MasterEntities,
        WorkflowBindings
    }
}
