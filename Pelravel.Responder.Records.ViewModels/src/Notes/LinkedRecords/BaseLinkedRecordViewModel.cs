/*
 * Abstract wizard item base for linked-record view models, adding only a protected parameterless
 * constructor.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;

public abstract class BaseLinkedRecordViewModel : BaseWizardItemViewModel
{
    #region Constructors

    protected BaseLinkedRecordViewModel()
    {
    }

    #endregion
}
