/*
 * Base for dialogs that edit one form through a simple form view model and submit it only when it
 * is complete. The form arrives either through the constructor or in the navigation parameters on
 * OnShown. Each replacement destroys the previous simple form before the subclass builds the next
 * one. Submitting runs the OnSubmitting hook and then either closes the dialog or opens magic mode
 * at the Complete stage, so the user can fix open issues. The submit command is disabled while the
 * busy indicator is busy.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

public abstract class BaseSimpleFormDialogViewModel<TSimpleFormViewModel, TForm> : BaseDialogViewModel, IDestructible where TSimpleFormViewModel : BaseSimpleFormViewModel<TForm> where TForm : class, IEditableForm
{
    private ActionCommandBase _submitCommand;
    protected bool HasSubmitted;

    protected BaseSimpleFormDialogViewModel(ILogger<BaseSimpleFormDialogViewModel<TSimpleFormViewModel, TForm>> logger, IUiContext uiContext, TSimpleFormViewModel simpleForm = null) : base(logger, uiContext)
    {
        // Form is read from the supplied simple form. When none is given, both stay null until
        // InitialiseForm sets them.
        Form = (simpleForm as BaseSimpleFormViewModel<TForm>)?.Form;
        SimpleForm = simpleForm;
        BusyIndicator = new BusyIndicatorViewModel();
        BusyIndicator.RegisterPropertyChangeEvent(nameof(BusyIndicator.IsBusy), OnIsBusyChanged);
    }

    protected abstract UserAction SubmitAction { get; }

    public TForm Form { get; private set; }

    private TSimpleFormViewModel _simpleForm;

    public TSimpleFormViewModel SimpleForm
    {
        get => _simpleForm;
        private set => SetProperty(ref _simpleForm, value);
    }

    public BusyIndicatorViewModel BusyIndicator { get; }

    public virtual IEnumerable<MenuItemViewModel> Commands => [];
    public virtual DialogType DialogType => DialogType.AutoHeight;
    public virtual string SubmitButtonLabel => Resources.DataModel_Submit;

    public ICommand SubmitCommand => _submitCommand ??= CreateCommand(SubmitAction, FormCompleteSubmit, CanSubmitForm);

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);
        // The form is looked up under the key "Form". A null result leaves the current form and
        // simple form untouched.
        var form = p.Get<TForm>(nameof(Form));
        InitialiseForm(form);
    }

    protected virtual void InitialiseForm(TForm form)
    {
        if (form == null)
        {
            return;
        }

        // The old simple form's Destroy runs before the new one is created, so only one simple
        // form is live at a time.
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
        return !BusyIndicator.IsBusy;
    }

    private void FormCompleteSubmit()
    {
        OnSubmitting();

        // A dialog without a simple form submits at once. An incomplete form is not submitted;
        // magic mode opens instead and the dialog stays open.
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
        HasSubmitted = true;
        Close();
    }

    protected virtual void OnOpenMagicMode()
    {
        SimpleForm?.MagicMode?.Open(CompletenessStage.Complete);
    }

    protected void RaiseSubmitCanExecuteChange()
    {
        // Does nothing until the submit command has been created by the first read of
        // SubmitCommand.
        _submitCommand?.RaiseCanExecuteChanged();
    }

    protected virtual void DestroyForm()
    {
        SimpleForm?.Destroy();
    }

    public virtual void Destroy()
    {
        // The busy handler registered in the constructor is removed before the form is torn down.
        BusyIndicator.RemovePropertyChangeEvent(nameof(BusyIndicator.IsBusy), OnIsBusyChanged);
        DestroyForm();
    }
}
