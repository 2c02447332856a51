/*
 * Base for note-link view models that hold the editable incident record being linked. Assigning a
 * different record first runs the subclass hook and then raises IncidentRecordChanged, so
 * subscribers see the hook's results. Linking, unlinking and destroying do nothing by default and
 * are left for subclasses to override.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public abstract class BaseEditableNoteLinkViewModel : BaseLoggingViewModel, IEditableNoteLinkViewModel, IDestructible
    {
        private IEditableIncidentRecord _editableIncidentRecord;

        public event EventHandler IncidentRecordChanged;

        protected BaseEditableNoteLinkViewModel(ILogger<BaseEditableNoteLinkViewModel> logger, IUiContext uiContext)
            : base(logger, uiContext)
        {
        }

        public IEditableIncidentRecord EditableIncidentRecord
        {
            get => _editableIncidentRecord;
            // Only subclasses can replace the record; assigning the same instance runs neither the
            // hook nor the event.
            protected set
            {
                if (SetProperty(ref _editableIncidentRecord, value))
                {
                    OnEditableIncidentRecordChanged();
                    IncidentRecordChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected virtual void OnEditableIncidentRecordChanged()
        {
        }

        public virtual void LinkToNote()
        {
        }

        public virtual void UnlinkNote()
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
