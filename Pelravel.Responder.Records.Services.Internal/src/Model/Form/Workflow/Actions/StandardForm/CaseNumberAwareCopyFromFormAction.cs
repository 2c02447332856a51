/*
 * Decides whether the copy-from action is offered for a form and reports whether the form's case
 * number field is empty. Initialize records once whether the form contains the incident entity.
 * Activate then subscribes to the form's workflow state changes and to the case number field's
 * completion changes, and Deactivate removes the same handlers, so the two calls must be paired.
 * Either event re-raises this action's own state change, so listeners re-query CanExecute and
 * IsCaseNumberEmpty.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.StandardForm
{
    public class CaseNumberAwareCopyFromFormAction : BaseFormAction, ICaseNumberAwareCopyFromFormAction
    {
        #region Fields

        /// <summary>
        /// Set once in Initialize and never refreshed, so entities added to the form later are not
        /// seen.
        /// </summary>
        private bool _hasIncidentEntity;

        /// <summary>
        /// Stays null when the form has no case number workflow field, and both event hookups are
        /// then skipped.
        /// </summary>
        private IInternalNode _caseNumberField;

        #endregion

        public override void Initialize(IFormInternal form, IFormUpdateContext context)
        {
            base.Initialize(form, context);
            _hasIncidentEntity = form.DoesFormContainEntity(MasterEntity.Incident);
        }

        public override void Activate(IFormUpdateContext context)
        {
            base.Activate(context);

            Form.Workflow.WorkflowStateChanged += WorkflowOnWorkflowStateChanged;
            _caseNumberField = Form.GetWorkflowField(WorkflowBindingItem.CaseNumber) as IInternalNode;

            if (_caseNumberField != null)
            {
                _caseNumberField.InternalCompleteStatusChanged +=
                    CaseNumberFieldOnInternalCompleteStatusChanged;
            }
        }

        public override void Deactivate(IFormUpdateContext context)
        {
            base.Deactivate(context);

            Form.Workflow.WorkflowStateChanged -= WorkflowOnWorkflowStateChanged;

            if (_caseNumberField != null)
            {
                _caseNumberField.InternalCompleteStatusChanged -=
                    CaseNumberFieldOnInternalCompleteStatusChanged;
            }
        }

        private void WorkflowOnWorkflowStateChanged(object sender, EventArgs e)
        {
            RaiseStateChanged();
        }

        private void CaseNumberFieldOnInternalCompleteStatusChanged(IFormUpdateContext context)
        {
            RaiseStateChanged();
        }

        public override bool CanExecute()
        {
            return IsFormValid;
        }

        /// <summary>
        /// Read-only state is read on every call, while the incident check uses the value cached at
        /// Initialize.
        /// </summary>
        private bool IsFormValid => _hasIncidentEntity && !Form.IsReadOnly();

        /// <summary>
        /// True only when a case number field exists and is not populated. With no field the
        /// null-conditional yields null, which is not equal to false, so the result is false.
        /// </summary>
        public bool IsCaseNumberEmpty => _caseNumberField?.IsPopulated == false;
    }
}
