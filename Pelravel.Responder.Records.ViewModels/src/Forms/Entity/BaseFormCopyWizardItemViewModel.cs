/*
 * Wizard step base that reads the "WizardTargetFormName" navigation parameter into TargetFormName
 * before the base navigation handling runs, so subclasses can use the target form name once
 * navigated.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public abstract class BaseFormCopyWizardItemViewModel<TInput, TResult> : BaseWizardItemViewModel<TInput, TResult>
{
    protected string TargetFormName;
    
    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        TargetFormName = p.Get<string>("WizardTargetFormName");
        base.OnNavigatedTo(region, p);
    }
}
