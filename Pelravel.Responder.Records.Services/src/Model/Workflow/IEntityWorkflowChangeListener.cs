/*
 * A callback that receives the master entity whose workflow changed.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Records.Services.Model.Workflow;

public interface IEntityWorkflowChangeListener
{
    void OnEntityWorkflowChanged(MasterEntity entity);
}
