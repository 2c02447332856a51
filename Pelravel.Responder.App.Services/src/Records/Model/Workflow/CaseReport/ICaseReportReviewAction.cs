/*
 * The review action of a case report form: a magic mode review, offered in the form's actions.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;

public interface ICaseReportReviewAction : IReviewMagicModeWorkflowAction;
