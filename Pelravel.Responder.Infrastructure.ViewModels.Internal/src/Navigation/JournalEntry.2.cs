/*
 * Records a navigation step as a view-model type plus an optional parameter. A region can then
 * compare steps by type and build the view model again later, for example when going back. The
 * form with two type arguments first tries a registered IViewModelFactory for that parameter type,
 * and otherwise resolves the view model the same way the one-argument form does.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public abstract class JournalEntry
{
    protected JournalEntry(object param = null)
    {
        Parameter = param;
    }

    public object Parameter { get; }
    public abstract string TypeName { get; }

    public abstract bool TypesEqual(JournalEntry other);

    public abstract IViewModel CreateViewModel(IServiceProvider services);
}

public class JournalEntry<TViewModel> : JournalEntry where TViewModel : IViewModel
{
    public JournalEntry(object param = null) : base(param)
    {
    }

    public override string TypeName => typeof(TViewModel).Name;

    public override bool TypesEqual(JournalEntry other)
    {
        // A JournalEntry<TViewModel, TParam> also matches because it derives from this class,
        // while a null argument gives false.
        return other is JournalEntry<TViewModel>;
    }

    public override IViewModel CreateViewModel(IServiceProvider services)
    {
        return services.GetRequiredService<TViewModel>();
    }
}

public class JournalEntry<TViewModel, TParam> : JournalEntry<TViewModel>
    where TViewModel : IViewModel
{
    public JournalEntry(TParam param) : base(param)
    {
    }

    public override IViewModel CreateViewModel(IServiceProvider services)
    {
        if (services.GetService<IViewModelFactory<TViewModel, TParam>>() is { } viewModelFactory)
        {
            IViewModel viewModel = viewModelFactory.CreateViewModel((TParam)Parameter);
            return viewModel;
        }

        return base.CreateViewModel(services);
    }
}
