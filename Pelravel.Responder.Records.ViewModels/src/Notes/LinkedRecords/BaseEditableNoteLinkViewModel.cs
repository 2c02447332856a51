/*
 * Abstract base for view models that tie an editable incident record to a note. The
 * EditableIncidentRecord setter is the only place that raises change notifications: it calls the
 * virtual hook first and then IncidentRecordChanged. LinkToNote, UnlinkNote and Destroy are empty
 * virtuals for subclasses to fill in.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;

public abstract class BaseEditableNoteLinkViewModel : LoggingBaseViewModel, IEditableNoteLinkViewModel, IDestructible
{
    #region Fields

    private IEditableIncidentRecord _editableIncidentRecord;

    #endregion

    public event EventHandler IncidentRecordChanged;

    #region Constructors

    protected BaseEditableNoteLinkViewModel(ILogger logger) : base(logger)
    {
    }

    #endregion

    #region Public Properties

    public IEditableIncidentRecord EditableIncidentRecord
    {
        get => _editableIncidentRecord;
        protected set
        {
            // SetProperty returns false when the same record is assigned again, so in that case
            // neither the hook nor the event fires.
            if (SetProperty(ref _editableIncidentRecord, value))
            {
                OnEditableIncidentRecordChanged();
                IncidentRecordChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    #endregion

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
