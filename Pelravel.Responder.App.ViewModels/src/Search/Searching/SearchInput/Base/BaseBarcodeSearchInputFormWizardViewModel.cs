/*
 * Wizard wrapper for barcode search forms. It adds nothing to the base search wizard beyond the
 * barcode interface it implements.
 */
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;

public abstract class BaseBarcodeSearchInputFormWizardViewModel<TSimpleForm>
    : BaseSearchInputWizardFormViewModel<TSimpleForm>, IBarcodeSearchInputFormWizardViewModel where TSimpleForm : BaseBarcodeSearchInputFormViewModel
{
    protected BaseBarcodeSearchInputFormWizardViewModel(
        ILogger<BaseBarcodeSearchInputFormWizardViewModel<TSimpleForm>> logger, IUiContext uiContext, TSimpleForm form)
        : base(logger, uiContext, form)
    {
    }

    /// <summary>
    /// Maps the interface's SubmitCommand onto the base wizard's SubmitCommand.
    /// </summary>
    ICommand ISearchInputFormWizardViewModel.SubmitCommand => SubmitCommand;
}
