/*
 * Exercises the navigation, dialog, loading and wizard services against the container that
 * ViewModelTestHost builds. Work there is dispatched inline, so each test can assert right after
 * each call. A test adds the regions it needs by name, navigates with view-model types and
 * parameter bags, and then inspects the region state and the lifecycle counters that the test view
 * models record. The assertions pin down when a screen arrives, is reused, is kept or is
 * destroyed, in plain and retaining regions, in dialogs and in the wizard.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Loading;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Xunit;

namespace Pelravel.Responder.Tests.ViewModels;

public class NavigationTests
{
    /// <summary>
    /// A wizard step whose input is an int and whose result is a string. Loading input 1 sets Title
    /// to "Step 1", and GetResult hands that title back, which is what the last test expects its
    /// completion action to receive.
    /// </summary>
    internal class FirstStep(ILogger<FirstStep> logger, IUiContext uiContext) : BaseWizardItemViewModel<int, string>(logger, uiContext)
    {
        public override DialogType DialogType => DialogType.AutoHeight;
        protected override void OnInputLoaded(int input) => Title = $"Step {input}";
        protected override string GetResult() => Title;
    }

    /// <summary>
    /// Deriving from FirstStep gives a second, distinct type to navigate to. Because Assert.IsType
    /// checks the exact type, the wizard test can tell after going back that the first step is
    /// current, not this one.
    /// </summary>
    internal class SecondStep(ILogger<FirstStep> logger, IUiContext uiContext) : FirstStep(logger, uiContext);

    [Fact]
    public async Task Navigating_a_region_hands_the_parameters_to_the_view_model_and_raises_Navigated()
    {
        using var host = new ViewModelTestHost();
        var navigation = host.Get<INavigationService>();
        // The region must exist before NavigateAsync targets it, since an unknown name changes
        // nothing, as a later test shows.
        var region = navigation.RegionCollection.AddRegionByName("Main");
        NavigationEventArgs? raised = null;
        region.Navigated += (_, e) => raised = e;
        var parameters = new NavigationParameters { ["Id"] = 7 };

        await navigation.NavigateAsync<PageViewModel>("Main", parameters);

        var page = Assert.IsType<PageViewModel>(region.Current);
        // Arrivals records each OnNavigatedTo call, so Single proves the page was told about the
        // navigation exactly once, with Id 7.
        Assert.Equal(7, Assert.Single(page.Arrivals).Get<int>("Id"));
        Assert.Same(region, page.Region);
        Assert.Same(page, raised!.NavigationTo);
        // The event carries the same parameter instance that was passed in, not a copy.
        Assert.Same(parameters, raised.Parameters);
    }

    [Fact]
    public async Task Going_back_rebuilds_the_previous_screen_from_the_journal_and_destroys_the_one_left()
    {
        using var host = new ViewModelTestHost();
        var navigation = host.Get<INavigationService>();
        var region = navigation.RegionCollection.AddRegionByName("Main");
        await navigation.NavigateAsync<PageViewModel>("Main", new NavigationParameters { ["Id"] = 1 });
        var first = (PageViewModel)region.Current!;
        // With nothing in the journal yet, the first screen cannot go back.
        Assert.False(first.GoBackCommand.CanExecute(null));

        await navigation.NavigateAsync<OtherPageViewModel>("Main");
        var second = (OtherPageViewModel)region.Current!;
        // Leaving a plain region destroys the old screen after exactly one OnNavigatingFrom call.
        Assert.True(first.Destroyed);
        Assert.Equal(1, first.Leaves);
        Assert.True(second.GoBackCommand.CanExecute(null));

        // Going back does not revive the destroyed instance. The region builds a new PageViewModel
        // and hands it the journaled parameters, so the restored screen sees Id 1 again.
        second.GoBackCommand.Execute(null);

        var restored = Assert.IsType<PageViewModel>(region.Current);
        Assert.NotSame(first, restored);
        Assert.Equal(1, Assert.Single(restored.Arrivals).Get<int>("Id"));
        Assert.True(second.Destroyed);
        // The journal entry used to go back is consumed, leaving nothing further to return to.
        Assert.False(region.CanGoBack);
    }

    [Fact]
    public async Task A_transient_screen_is_left_out_of_the_journal()
    {
        using var host = new ViewModelTestHost();
        var navigation = host.Get<INavigationService>();
        var region = navigation.RegionCollection.AddRegionByName("Main");
        await navigation.NavigateAsync<PageViewModel>("Main");
        await navigation.NavigateAsync<TransientPageViewModel>("Main");
        await navigation.NavigateAsync<OtherPageViewModel>("Main");

        // The journal holds Page, then Transient, then Other, but the transient entry was skipped.
        // One step back from Other therefore lands on Page, which was the first entry, so no
        // further back is possible.
        region.GoBack();

        Assert.Equal(typeof(PageViewModel), region.Current!.GetType());
        Assert.False(region.CanGoBack);
    }

    [Fact]
    public async Task A_retaining_region_reuses_an_accepting_screen_and_keeps_earlier_screens_alive()
    {
        using var host = new ViewModelTestHost();
        var navigation = host.Get<INavigationService>();
        // A retaining region keeps earlier screens alive when it moves on, instead of destroying
        // them.
        var region = navigation.RegionCollection.AddRetainingRegionByName("Stack");
        await navigation.NavigateAsync<PageViewModel>("Stack");
        var page = (PageViewModel)region.Current!;
        // IsNavigationTarget returns this flag, so from here on a navigation to the same type
        // reuses this instance.
        page.AcceptsRepeat = true;

        await navigation.NavigateAsync<PageViewModel>("Stack", new NavigationParameters { ["Id"] = 2 });
        Assert.Same(page, region.Current);
        // Index 1 is used because the reused page has now arrived twice: first with no Id, then
        // with Id 2.
        Assert.Equal(2, page.Arrivals[1].Get<int>("Id"));

        await navigation.NavigateAsync<OtherPageViewModel>("Stack");
        var other = (OtherPageViewModel)region.Current!;
        region.GoBack();

        Assert.Same(page, region.Current);
        Assert.False(page.Destroyed);
        Assert.True(other.Destroyed);
        // After going back, only the page remains in the region's list; the screen that was left
        // is destroyed and dropped.
        Assert.Equal(new IViewModel[] { page }, region.ViewModels);
    }

    [Fact]
    public async Task A_retaining_region_stays_on_its_screen_when_the_next_one_cannot_be_built()
    {
        using var host = new ViewModelTestHost();
        var navigation = host.Get<INavigationService>();
        var region = navigation.RegionCollection.AddRetainingRegionByName("Stack");
        await navigation.NavigateAsync<PageViewModel>("Stack");
        var page = (PageViewModel)region.Current!;
        await navigation.NavigateAsync<OtherPageViewModel>("Stack");
        var other = (OtherPageViewModel)region.Current!;

        // FirstStep is not registered in this host's container, so it cannot be built. The region
        // must keep its current screen and its list unchanged.
        await navigation.NavigateAsync<FirstStep>("Stack");

        Assert.Same(other, region.Current);
        Assert.False(other.Destroyed);
        Assert.Equal(new IViewModel[] { page, other }, region.ViewModels);
    }

    [Fact]
    public async Task Navigating_to_an_unknown_region_changes_nothing_and_does_not_throw()
    {
        using var host = new ViewModelTestHost();
        var navigation = host.Get<INavigationService>();

        await navigation.NavigateAsync<PageViewModel>("Nowhere");

        // Navigating to a missing region does not create it either.
        Assert.False(navigation.RegionCollection.ContainsRegionByName("Nowhere"));
    }

    [Fact]
    public void Navigating_in_a_dialog_opens_one_host_dialog_whose_closing_removes_its_region()
    {
        using var host = new ViewModelTestHost();
        var ui = host.Get<IUiContext>();

        // NavigateInDialog creates the region inside a NavigationDialogViewModel. It also adds to
        // the parameters a NavigationDialogInfo that points at that dialog.
        ui.NavigateInDialog<PageViewModel>("Popup", new NavigationParameters { ["Id"] = 3 });

        var dialog = Assert.IsType<NavigationDialogViewModel>(ui.DialogService.Region.CurrentDialog);
        var page = Assert.IsType<PageViewModel>(dialog.Region.Current);
        var parameters = Assert.Single(page.Arrivals);
        Assert.Equal(3, parameters.Get<int>("Id"));
        Assert.Same(dialog, parameters.Get<NavigationDialogInfo>("NavigationDialogInfo").Dialog);

        // A second navigation to the same region name reuses the open dialog rather than opening
        // another.
        ui.NavigateInDialog<OtherPageViewModel>("Popup", new NavigationParameters());
        Assert.IsType<OtherPageViewModel>(dialog.Region.Current);
        Assert.Single(ui.DialogService.Region.OpenDialogs);

        // Closing the dialog removes its region from the collection and destroys the screen inside
        // it.
        dialog.CloseCommand.Execute(null);

        Assert.False(ui.DialogService.Region.HasDialogs);
        Assert.False(ui.NavigationService.RegionCollection.ContainsRegionByName("Popup"));
        Assert.True(page.Destroyed);
    }

    [Fact]
    public void A_dialog_that_refuses_to_close_stays_open_until_it_is_forced()
    {
        using var host = new ViewModelTestHost();
        var dialogs = host.Get<IDialogService>();
        IDialog? closed = null;
        dialogs.Region.DialogClosed += (_, d) => closed = d;
        dialogs.Show<TestDialogViewModel>();
        var dialog = (TestDialogViewModel)dialogs.Region.CurrentDialog!;
        dialog.AllowClose = false;

        // Showing the same dialog type again calls OnShown on the existing instance, so Shown
        // becomes 2. Close honours CanClose, which returns false here.
        dialogs.Show<TestDialogViewModel>();
        dialogs.Close<TestDialogViewModel>();
        Assert.Same(dialog, Assert.Single(dialogs.Region.OpenDialogs));
        Assert.Equal(2, dialog.Shown);

        // ForceClose bypasses CanClose, raises DialogClosed with the instance and calls OnClosed
        // once.
        dialogs.ForceClose<TestDialogViewModel>();
        Assert.False(dialogs.Region.HasDialogs);
        Assert.Same(dialog, closed);
        Assert.Equal(1, dialog.Closed);
    }

    [Fact]
    public void The_loading_dialog_reports_a_failed_task_and_runs_it_again_on_retry()
    {
        using var host = new ViewModelTestHost();
        var ui = host.Get<IUiContext>();
        var runs = 0;

        // The delegate fails on its first run and succeeds afterwards. The assertions right after
        // the call expect the first run to have failed already.
        ui.ShowLoadingDialog(_ => ++runs == 1 ? Task.FromException(new InvalidOperationException()) : Task.CompletedTask, "Loading");

        var loading = Assert.IsType<LoadingViewModel>(ui.NavigationService.RegionCollection["Loading"].Current);
        Assert.True(loading.HasError);
        Assert.False(loading.IsLoading);

        // Retry runs the delegate a second time, which succeeds and clears the error.
        loading.RetryCommand.Execute(null);

        Assert.Equal(2, runs);
        Assert.False(loading.HasError);
    }

    [Fact]
    public async Task A_wizard_step_takes_its_input_shapes_the_dialog_and_hands_its_result_back()
    {
        // The step types are registered only for this test, through the host's configure hook.
        using var host = new ViewModelTestHost(s => s.AddTransient<FirstStep>().AddTransient<SecondStep>());
        var ui = host.Get<IUiContext>();
        string? result = null;

        await ui.NavigateWizardItemAsync<FirstStep>(new NavigationParameters
        {
            [WizardNavigationParameterNames.Input] = 1,
            [WizardNavigationParameterNames.Action] = new Action<string>(r => result = r)
        });
        var wizard = Assert.IsType<WizardDialogViewModel>(ui.DialogService.Region.CurrentDialog);
        // The wizard dialog takes its DialogType from the current step.
        Assert.Equal(DialogType.AutoHeight, wizard.DialogType);
        // Back is unavailable on the first step and becomes available once a second step has been
        // pushed.
        Assert.False(wizard.BackCommand.CanExecute(null));

        await ui.NavigateWizardItemAsync<SecondStep>(new NavigationParameters { [WizardNavigationParameterNames.Input] = 2 });
        Assert.True(wizard.BackCommand.CanExecute(null));
        wizard.BackCommand.Execute(null);

        var step = Assert.IsType<FirstStep>(wizard.Region.Current);
        // Completing the restored first step passes GetResult, "Step 1", to the Action given with
        // the first navigation.
        step.CompleteCommand.Execute(null);
        Assert.Equal("Step 1", result);
    }
}
