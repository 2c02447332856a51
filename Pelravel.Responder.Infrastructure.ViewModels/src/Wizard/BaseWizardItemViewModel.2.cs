/*
 * Base for pages shown inside the wizard dialog. It supplies a title and subtitle with change
 * notification, plus default display options that each page may override. On every navigation to
 * the page it stores the "DialogTag" parameter as Tag. BaseWizardItemViewModel<TResult> and
 * BaseWizardItemViewModel<TInput, TResult> chain their own parameter reads onto this
 * OnNavigatedTo.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public abstract class BaseWizardItemViewModel : ViewModelNavigationBase, IWizardItemViewModel
{
    private string _title;
    private string _subtitle;
    private object _tag;

    public string Title
    {
        get => _title;
        protected set => SetProperty(ref _title, value);
    }

    public string Subtitle
    {
        get => _subtitle;
        protected set => SetProperty(ref _subtitle, value);
    }

    /// <summary>
    /// WizardDialogViewModel reads this when the page becomes active, and null leaves the dialog's
    /// normal close behaviour.
    /// </summary>
    public virtual ActionCommand CloseCommand => null;

    public virtual bool IsPublicFacing => false;

    public virtual DialogType DialogType => DialogType.FullHeight;

    /// <summary>
    /// The dialog inverts this value: false keeps the dialog's own detail bar visible.
    /// </summary>
    public virtual bool HasDetailBar => false;

    public object Tag => _tag;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        // Replaced on every navigation, so Tag reflects the most recent parameters.
        _tag = p.Get<object>("DialogTag");
    }
}
