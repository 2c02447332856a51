/*
 * Chooses and builds the workflow for a form from its incident kind and issue type. Each new
 * workflow gets its own typed logger, and all but the incident record workflow also get the shared
 * feature service and entities provider. GenerateWorkflow first separates lightweight incident
 * records from every other form, and GenerateStandardFormWorkflow then picks by issue type. Review
 * workflows have their own entry point that varies only the review state they start from. Every
 * call returns a new workflow that is not yet bound to a form, so the caller must still call
 * Initialize on it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow
{
    public class WorkflowFactory : IWorkflowFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IFeatureService _featureService;
        private readonly IEntitiesProvider _entitiesProvider;

        public WorkflowFactory(ILoggerFactory loggerFactory, IFeatureService featureService, IEntitiesProvider entitiesProvider)
        {
            _loggerFactory = loggerFactory;
            _featureService = featureService;
            _entitiesProvider = entitiesProvider;
        }

        public IInternalWorkflow GenerateWorkflow(IFormInfo formInfo)
        {
            // LightweightEvidencePlaceholder incidents get the incident record workflow whatever their issue type; every
            // other kind falls through to the issue-type switch.
            return formInfo.IncidentInfo.IncidentKind == IncidentKind.LightweightEvidencePlaceholder ? GenerateLightweightIncidentRecordWorkflow() : GenerateStandardFormWorkflow(formInfo);
        }

        public IInternalWorkflow GenerateReviewWorkflow(IFormInfo formInfo)
        {
            // A ticket review uses Issued as its review state; any other issue type,
            // including Receipt and None, reviews from Draft.
            return formInfo.IssueType == IssueType.PrintedTicket ? new StandardReviewWorkflow(CreateLogger<StandardReviewWorkflow>(), formInfo, ClientFormState.Issued) :
                new StandardReviewWorkflow(CreateLogger<StandardReviewWorkflow>(), formInfo, ClientFormState.Draft);
        }

        private IInternalWorkflow GenerateLightweightIncidentRecordWorkflow()
        {
            return new IncidentRecordWorkflow(CreateLogger<IncidentRecordWorkflow>());
        }

        private IInternalWorkflow GenerateStandardFormWorkflow(IFormInfo formInfo)
        {
            switch (formInfo.IssueType)
            {
                case IssueType.PrintedTicket:
                    return new IssuePrintedTicketWorkflow(CreateLogger<IssuePrintedTicketWorkflow>(), _featureService, _entitiesProvider, formInfo);
                case IssueType.VictimReceipt:
                    return new IssueVictimReceiptWorkflow(CreateLogger<IssueVictimReceiptWorkflow>(), _featureService, _entitiesProvider, formInfo);
                default:
                    // The default branch covers None and any issue type not listed above. Only
                    // None combined with IsCompletableOnClient yields the completable workflow, so
                    // a completable form with any other unlisted issue type still gets the
                    // standard workflow.
                    if (formInfo.IssueType == IssueType.None && formInfo.IsCompletableOnClient)
                    {
                        return new CompletableFormWorkflow(CreateLogger<CompletableFormWorkflow>(), _featureService, _entitiesProvider, formInfo);
                    }
                    else
                    {
                        return new StandardFormWorkflow(CreateLogger<StandardFormWorkflow>(), _featureService, _entitiesProvider, formInfo);
                    }
            };
        }

        private ILogger<T> CreateLogger<T>()
        {
            return _loggerFactory.CreateLogger<T>();
        }
    }
}
