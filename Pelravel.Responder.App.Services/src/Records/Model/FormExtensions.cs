/*
 * Victim helpers over a form. The register and unregister methods attach and detach a listener on
 * the form's entity workflow monitor for Person entities. The query methods find the person
 * workflows and composite entity fields whose workflow needs a victim receipt, or that still have
 * an unissued one.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.App.Services.Records.Model.Workflow;

namespace Pelravel.Responder.App.Services.Records.Model;

public static class FormExtensions
{
    public static void RegisterVictimWorkflowMonitor(this IForm form, IEntityWorkflowChangeListener listener)
    {
        // Only Person entities are watched, and UnRegisterVictimWorkflowMonitor passes the same
        // entity list, so the two entity lists must be kept in step.
        form.FormEntityWorkflowMonitor.RegisterListener(listener, new[] { MasterEntity.Person });
    }

    public static void UnRegisterVictimWorkflowMonitor(this IForm form, IEntityWorkflowChangeListener listener)
    {
        form.FormEntityWorkflowMonitor.UnRegisterListener(listener, new[] { MasterEntity.Person });
    }

    public static IReadOnlyList<IEntityWorkflow> VictimEntityWorkflows(this IForm form)
    {
        // Reads workflows from the monitor, so only Person workflows are seen; a new list is built
        // on each call.
        return form.FormEntityWorkflowMonitor
            .GetMonitoredEntityWorkflows(new[] { MasterEntity.Person })
            .Where(x => x.RequiresVictimReceipt())
            .ToList();
    }

    public static IReadOnlyList<ICompositeField> VictimEntityFields(this IForm form)
    {
        // Walks the form's entity source nodes rather than the monitor. A composite field with no
        // workflow is dropped by the null check before RequiresVictimReceipt is called.
        return form
            .FindAllEntitySourceNodes()
            .OfType<ICompositeField>()
            .Where(x => x.EntityWorkflow != null && x.EntityWorkflow.RequiresVictimReceipt())
            .ToList();
    }

    public static bool HasUnissuedVictimReceipt(this IForm form)
    {
        // Stops at the first composite field whose workflow reports an unissued receipt; a form
        // with no such field gives false.
        return form
            .FindAllEntitySourceNodes()
            .OfType<ICompositeField>()
            .Any(x => x.EntityWorkflow != null && x.EntityWorkflow.IsVictimReceiptUnissued());
    }
}
