/*
 * Wizard-step counterpart of the simple form dialog base. It receives the form in the navigation
 * parameters on OnNavigatedTo, rebuilds the simple form through the subclass, and submits only
 * complete forms. Otherwise it opens magic mode at the Complete stage. Submitting and the close
 * command both end in CloseWizard. Unlike the dialog, CanSubmitForm ignores the busy indicator,
 * although busy changes still ask the submit command to re-query.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

public abstract class BaseSimpleFormWizardViewModel<TSimpleFormViewModel, TForm> : BaseWizardItemViewModel where TSimpleFormViewModel : BaseSimpleFormViewModel<TForm> where TForm : class, IEditableForm
{
    private ActionCommandBase _submitCommand;
    private ActionCommandBase _closeCommand;
    protected bool HasSubmitted;

    protected BaseSimpleFormWizardViewModel(ILogger<BaseSimpleFormWizardViewModel<TSimpleFormViewModel, TForm>> logger, IUiContext uiContext, TSimpleFormViewModel simpleForm = null) : base(logger, uiContext)
    {
        // Taken from the supplied simple form. When none is given, both stay null until
        // InitialiseForm runs.
        Form = (simpleForm as BaseSimpleFormViewModel<TForm>)?.Form;
        SimpleForm = simpleForm;
        BusyIndicator = new BusyIndicatorViewModel();
        BusyIndicator.RegisterPropertyChangeEvent(nameof(BusyIndicator.IsBusy), OnIsBusyChanged);
    }

    protected abstract UserAction SubmitAction { get; }

    public TForm Form { get; private set; }
    /// <summary>
    /// Setting it raises no property change, unlike the dialog's SimpleForm.
    /// </summary>
    public TSimpleFormViewModel SimpleForm { get; private set; }

    public BusyIndicatorViewModel BusyIndicator { get; }

    public virtual IEnumerable<MenuItemViewModel> Commands => [];
    public virtual string SubmitButtonLabel => Resources.DataModel_Submit;

    public ICommand SubmitCommand => _submitCommand ??= CreateCommand(SubmitAction, FormCompleteSubmit, CanSubmitForm);
    /// <summary>
    /// Closing goes straight to CloseWizard, with no completeness check.
    /// </summary>
    public override ICommand CloseCommand => _closeCommand ??= CreateCommand(UserAction.WizardItemClose, CloseWizard);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        // A null form from the parameters leaves the current form in place.
        var form = p.Get<TForm>(nameof(Form));
        InitialiseForm(form);
    }

    protected virtual void InitialiseForm(TForm form)
    {
        if (form == null)
        {
            return;
        }

        // The previous simple form's Destroy runs before it is replaced.
        DestroyForm();
        Form = form;
        SimpleForm = CreateSimpleForm(Form);
    }

    protected abstract TSimpleFormViewModel CreateSimpleForm(TForm form);

    private void OnIsBusyChanged(object sender, PropertyChangedEventArgs e)
    {
        OnIsBusyChanged();
    }

    protected virtual void OnIsBusyChanged()
    {
        RaiseSubmitCanExecuteChange();
    }

    protected virtual bool CanSubmitForm()
    {
        // Always true, so the command stays enabled while busy unless a subclass overrides this.
        return true;
    }

    private void FormCompleteSubmit()
    {
        OnSubmitting();

        // With no simple form, the form is submitted at once. An incomplete simple form opens
        // magic mode, and the wizard is not closed.
        if (SimpleForm == null || SimpleForm.IsComplete)
        {
            OnSubmit();
        }
        else
        {
            OnOpenMagicMode();
        }
    }

    protected virtual void OnSubmitting()
    {

    }

    protected virtual void OnSubmit()
    {
        // HasSubmitted is already true when CloseWizard runs, which separates a submit from the
        // close command.
        HasSubmitted = true;
        CloseWizard();
    }

    protected virtual void OnOpenMagicMode()
    {
        SimpleForm?.MagicMode?.Open(CompletenessStage.Complete);
    }

    protected void RaiseSubmitCanExecuteChange()
    {
        _submitCommand?.RaiseCanExecuteChanged();
    }

    protected virtual void DestroyForm()
    {
        SimpleForm?.Destroy();
    }

    public override void Destroy()
    {
        // The base teardown runs first, then the busy handler is removed and the simple form is
        // destroyed.
        base.Destroy();
        BusyIndicator.RemovePropertyChangeEvent(nameof(BusyIndicator.IsBusy), OnIsBusyChanged);
        DestroyForm();
    }
}
