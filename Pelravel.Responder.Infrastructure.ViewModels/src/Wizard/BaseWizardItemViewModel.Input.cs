/*
 * Adds typed input to a result-producing wizard page. After the base navigation stores the tag and
 * completion action, it reads "WizardInput" from the parameters and passes it to OnInputLoaded.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public abstract class BaseWizardItemViewModel<TInput, TResult> : BaseWizardItemViewModel<TResult>
{
    protected TInput Input;

    protected abstract void OnInputLoaded(TInput input);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        Input = p.Get<TInput>("WizardInput");
        OnInputLoaded(Input);
    }
}
