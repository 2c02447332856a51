/*
 * Builds the form-level behaviours from a form spec: validation that pairs conditions with the
 * issues they raise, and an optional source of ticket serial numbers. The culture service and
 * predicate factory are passed through to the objects it creates. A form whose workflow does not
 * issue a ticket with a serial number gets a null serial source.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue.Serial;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form;

public class FormBehaviourFactory : IFormBehaviourFactory
{
    private readonly ICultureService _cultureService;
    private readonly IPredicateFactory _predicateFactory;

    public FormBehaviourFactory(ICultureService cultureService, IPredicateFactory predicateFactory)
    {
        _cultureService = cultureService;
        _predicateFactory = predicateFactory;
    }

    public IFormBehaviours CreateBehaviours(FormSpec formSpec)
    {
        return new FormBehaviours
        {
            ValidationBehaviour = CreateValidationBehaviours(formSpec),
            SerialNumberSource = CreateSerialNumberSource(formSpec),
        };
    }

    private FormValidationBehaviour CreateValidationBehaviours(FormSpec formSpec)
    {
        // The form's validation spec is turned into (condition, issue) pairs, with the culture
        // service supplied to that step.
        var validationConditions = formSpec.Validation
            .CreateValidationConditions(_cultureService);
        return CreateValidationBehaviour(validationConditions);
    }

    private FormValidationBehaviour CreateValidationBehaviour(ICollection<(IConditionSpec Condition, IIssue Issue)> conditions)
    {
        return new FormValidationBehaviour(_cultureService, _predicateFactory, conditions);
    }
    
    private ISerialNumberSource? CreateSerialNumberSource(FormSpec formSpec)
    {
        // Only a complete workflow whose issue step is a ticket with a non-null serial number goes
        // on. Every other shape returns null, including a null workflow, because null never
        // matches the type pattern.
        if (formSpec.Workflow is not CompleteWorkflowSpec { Issue: IssueTicketSpec { SerialNumber: not null } issueTicket })
            return null;
        
        var serial = issueTicket.SerialNumber;
        // A choose pool passes its default pool type name and its conditional pool types, together
        // with the predicate factory. A static pool passes a single fixed name. Any other pool
        // kind yields no source.
        return serial.Pool switch
        {
            ChoosePool p => new SerialNumberValueSource(
                p.DefaultPoolTypeName, 
                _predicateFactory,
                p.ConditionalPoolTypes),
            
            StaticPool p => new SerialNumberValueSource(
                p.PoolTypeName),
            
            _ => null
        };
    }
}
