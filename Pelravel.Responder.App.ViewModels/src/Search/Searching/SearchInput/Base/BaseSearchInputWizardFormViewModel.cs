/*
 * Wizard shell around a single search input form view model. It exposes the form's name, label,
 * type and visibility, and forwards submit, clear, duplicate, populate and SetInfo calls to it.
 * The base wizard drives submission: OnSubmitting runs first so the state-link field can react,
 * then OnSubmit marks the wizard as submitted and runs the search.
 */
using System.Windows.Input;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;

public class BaseSearchInputWizardFormViewModel<TSimpleForm> : BaseSimpleFormWizardViewModel<TSimpleForm, ISearchInputForm>,
    ISearchInputFormWizardViewModel where TSimpleForm : BaseSearchInputFormViewModel
{
    private readonly TSimpleForm _form;
    private ActionCommandBase _clearCommand;

    protected BaseSearchInputWizardFormViewModel(ILogger<BaseSearchInputWizardFormViewModel<TSimpleForm>> logger,
        IUiContext uiContext,
        TSimpleForm form)
        : base(logger, uiContext, form)
    {
        _form = form;
    }

    public ISearchInputFormViewModel SearchInputForm => _form;

    public string Name => _form.Name;

    public string Label => _form.Label;

    public bool HasValidFormSpec => _form.HasValidFormSpec;

    public SearchType SearchType => _form.SearchType;

    public bool IsTabVisible => _form.IsTabVisible;

    protected override UserAction SubmitAction => UserAction.ExecuteSearchFromInputPane;

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public ICommand ClearCommand => _clearCommand ??= CreateCommand(UserAction.ClearSearch, Clear);

    ICommand ISearchInputFormWizardViewModel.SubmitCommand => SubmitCommand;

    /// <summary>
    /// Ignores the form argument and returns the instance given to the constructor, so the wizard
    /// always wraps the same view model.
    /// </summary>
    protected override TSimpleForm CreateSimpleForm(ISearchInputForm form) => _form;

    protected override void OnSubmitting()
    {
        // The base steps run before the form notifies its state-link field.
        base.OnSubmitting();
        (_form as BaseSearchInputFormViewModel)?.SubmittingSearch();
    }

    protected override void OnSubmit()
    {
        // Set before the search runs, so it is already true when SubmitSearch navigates to the
        // results.
        HasSubmitted = true;
        (_form as BaseSearchInputFormViewModel)?.SubmitSearch();
    }

    /// <summary>
    /// Because TSimpleForm derives from BaseSearchInputFormViewModel, the cast succeeds whenever
    /// _form is non-null; the null-conditional only skips a null form.
    /// </summary>
    public void Clear()
    {
        (_form as BaseSearchInputFormViewModel)?.Clear();
    }

    public void DuplicateAndOpenExistingForm(ISearchInputForm oldForm)
    {
        (_form as BaseSearchInputFormViewModel)?.DuplicateAndOpenExistingForm(oldForm);
    }

    public void CreateFormAndPopulate(IEntityData entityData)
    {
        (_form as BaseSearchInputFormViewModel)?.CreateFormAndPopulate(entityData);
    }

    public void SetInfo(SearchInfo info)
    {
        (_form as BaseSearchInputFormViewModel)?.SetInfo(info);
    }
}
