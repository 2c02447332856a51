/*
 * Keeps a form's incident association in step with its workflow-bound incident number and case
 * number fields. The constructor looks up both fields, subscribes to their value changes and
 * builds the first association. Each later change rebuilds the association; only when it differs
 * does it replace the stored one and hand the form's change notification to the update context to
 * run after the update. Dispose removes both subscriptions, and reads share the form's lock.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public class FormIncidentAssociation : IDisposable
    {
        private readonly Form _form;

        private IncidentAssociation _incidentAssociation;
        private readonly IInternalPrimitiveField? _caseNumber;
        private readonly IInternalPrimitiveField? _incidentNumber;

        public FormIncidentAssociation(Form form)
        {
            _form = form;

            // Either lookup can return null when the form has no such binding, so every later use
            // checks for null first.
            _caseNumber = _form.GetWorkflowFieldInternal(Core.Configuration.Models.Shared.Binding.WorkflowBindingItem.CaseNumber);
            _incidentNumber = _form.GetWorkflowFieldInternal(Core.Configuration.Models.Shared.Binding.WorkflowBindingItem.IncidentNumber);

            if (_caseNumber != null)
            {
                _caseNumber.InternalValueChanged += CaseNumberOnInternalValueChanged;
            }
            if (_incidentNumber != null)
            {
                _incidentNumber.InternalValueChanged += IncidentNumberOnInternalValueChanged;
            }

            // Built after subscribing, so the stored association starts from the fields' current
            // values.
            _incidentAssociation = CreateAssociation();
        }

        /// <summary>
        /// Reuses the form's lock, so reads here serialize with the form's own locked work.
        /// </summary>
        public object Lock => _form.Lock;

        public IncidentAssociation IncidentAssociation
        {
            get
            {
                lock (Lock)
                {
                    return _incidentAssociation;
                }
            }
        }

        private void IncidentNumberOnInternalValueChanged(IFormUpdateContext context)
        {
            UpdateAssociation(context);
        }

        private void CaseNumberOnInternalValueChanged(IFormUpdateContext context)
        {
            UpdateAssociation(context);
        }

        private void UpdateAssociation(IFormUpdateContext context)
        {
            var newAssociation = CreateAssociation();

            // The static object.Equals defers to IncidentAssociation's own equality after null
            // checks, so a rebuild with the same numbers stores nothing and raises nothing.
            if (!Equals(_incidentAssociation, newAssociation))
            {
                _incidentAssociation = newAssociation;
                // The notification is deferred through the context rather than invoked inside the
                // field's change handling.
                context.RunActionPostUpdate(_form.RaiseIncidentAssociationChange);
            }
        }

        private IncidentAssociation CreateAssociation()
        {
            string? incNum = _incidentNumber?.ToEditString();
            string? caseNum = _caseNumber?.ToEditString();

            // The first argument is always null. A case number becomes a one-element set, e.g.
            // "C-12" gives {"C-12"}; a form without a case field gives null rather than an empty
            // set, and one without an incident field gives a null incident number.
            return new IncidentAssociation(null, incNum, caseNum == null ? null : new HashSet<string> { caseNum });
        }

        /// <summary>
        /// Removes only the subscriptions made in the constructor; fields that were never found are
        /// skipped.
        /// </summary>
        public void Dispose()
        {
            if (_caseNumber != null)
            {
                _caseNumber.InternalValueChanged -= CaseNumberOnInternalValueChanged;
            }

            if (_incidentNumber != null)
            {
                _incidentNumber.InternalValueChanged -= IncidentNumberOnInternalValueChanged;
            }
        }
    }
}
