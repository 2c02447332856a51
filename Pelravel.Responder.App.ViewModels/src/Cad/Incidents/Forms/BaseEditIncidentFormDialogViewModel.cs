/*
 * Base for dialogs that edit a form belonging to an incident, adding the incident reference, a
 * close guard and interface members that pass straight through to the form base. The incident
 * arrives as a navigation parameter when the dialog is shown. Closing asks for confirmation when
 * the form has not been submitted and is either new or has tracked changes. Confirming runs the
 * base close.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public abstract class BaseEditIncidentFormDialogViewModel<TSimpleFormViewModel, TForm> : BaseSimpleFormDialogViewModel<TSimpleFormViewModel, TForm>, IIncidentEditFormDialogViewModel
    where TSimpleFormViewModel : BaseSimpleFormViewModel<TForm>
    where TForm : class, IEditableForm
{
    #region Fields

    /// <summary>
    /// Never set in this class. When true, closing asks for confirmation even without tracked
    /// changes.
    /// </summary>
    protected bool IsNew;
    protected ICadIncident Incident;

    #endregion

    #region Constructors

    protected BaseEditIncidentFormDialogViewModel(ILogger<BaseEditIncidentFormDialogViewModel<TSimpleFormViewModel, TForm>> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    #endregion

    #region IIncidentEditFormDialogViewModel

    public ISimpleFormViewModel SimpleFormViewModel => SimpleForm;

    #endregion

    #region BaseDialogViewModel

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        // Read from the parameters under the key "Incident".
        Incident = p.Get<ICadIncident>(nameof(Incident));
    }

    #endregion

    #region BaseSimpleFormDialogViewModel

    protected override void InitialiseForm(TForm form)
    {
        base.InitialiseForm(form);

        // SimpleFormViewModel just returns SimpleForm, so it is raised again after the form is set
        // up.
        RaisePropertyChanged(nameof(SimpleFormViewModel));
    }

    #endregion

    #region BaseSimpleFormDialogViewModel

    public override void Close()
    {
        // After a submit, the dialog always closes without asking. A null change tracker counts as
        // no changes, so only IsNew triggers the prompt then.
        if (!HasSubmitted && (IsNew || SimpleForm.FieldChangeTracker?.HasChanges is true))
        {
            DisplayCloseConfirmationDialog();
        }
        else
        {
            base.Close();
        }
    }

    private void DisplayCloseConfirmationDialog()
    {
        // The callback is base.Close rather than Close, so confirming skips this override and does
        // not prompt again.
        _uiContext.DisplayEditConfirmationDialog(base.Close);
    }

    #endregion

    #region IIncidentEditFormDialogViewModel

    BusyIndicatorViewModel IIncidentEditFormDialogViewModel.BusyIndicator => BusyIndicator;

    ICommand ISubmittable.SubmitCommand => SubmitCommand;

    #endregion
}
