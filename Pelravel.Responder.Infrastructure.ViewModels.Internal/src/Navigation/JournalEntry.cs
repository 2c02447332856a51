/*
 * Records which view model type to rebuild and the parameter it was created with, so that the type
 * can be recreated later from the container. The generic subclasses bind the view model type, and
 * the two-parameter form can build the view model through a registered factory that receives the
 * stored parameter.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public abstract class JournalEntry
{
    public object? Parameter { get; }

    public abstract string TypeName { get; }

    protected JournalEntry(object? param = null)
    {
        Parameter = param;
    }

    public abstract bool TypesEqual(JournalEntry other);

    public abstract IViewModel CreateViewModel(IServiceProvider services);
}

public class JournalEntry<TViewModel> : JournalEntry
    where TViewModel : IViewModel
{
    public JournalEntry(object? param = null) : base(param)
    {
    }

    public override string TypeName => typeof(TViewModel).Name;

    /// <summary>
    /// Only the runtime type of the other entry is compared, not its parameter.
    /// JournalEntry&lt;TViewModel, TParam&gt; derives from this class, so it also counts as equal
    /// for the same TViewModel.
    /// </summary>
    public override bool TypesEqual(JournalEntry other) => other is JournalEntry<TViewModel>;

    public override IViewModel CreateViewModel(IServiceProvider services)
    {
        return services.GetRequiredService<TViewModel>();
    }
}

public class JournalEntry<TViewModel, TParam> : JournalEntry<TViewModel>
    where TViewModel : IViewModel
{
    public JournalEntry(TParam param)
        : base(param)
    {
    }

    /// <summary>
    /// The factory is optional. Without one, the view model comes straight from the container and
    /// the stored parameter is ignored.
    /// </summary>
    public override IViewModel CreateViewModel(IServiceProvider services)
    {
        var factory = services.GetService<IViewModelFactory<TViewModel, TParam>>();
        if (factory is null)
        {
            return base.CreateViewModel(services);
        }
        // The cast holds because the only constructor of this class stores a TParam.
        return factory.CreateViewModel((TParam) Parameter!);
    }
}
