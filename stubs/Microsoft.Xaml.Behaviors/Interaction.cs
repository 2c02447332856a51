/*
 * Stand-in for Microsoft.Xaml.Behaviors (WPF behaviours): the Interaction.Behaviors attached
 * collection. XAML adds behaviours to the collection that GetBehaviors hands out for an element;
 * each one added is attached to that element and each one removed is detached.
 */
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

public static class Interaction
{
    // Registered under another name than the property, so that XAML always goes through GetBehaviors.
    public static readonly DependencyProperty BehaviorsProperty =
        DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
        if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
        {
            behaviors = new BehaviorCollection(obj);
            obj.SetValue(BehaviorsProperty, behaviors);
        }

        return behaviors;
    }
}

public sealed class BehaviorCollection : FreezableCollection<Behavior>
{
    private readonly DependencyObject _owner;
    private readonly List<Behavior> _attached = new();

    public BehaviorCollection(DependencyObject owner)
    {
        _owner = owner;
        ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (var behavior in _attached.Except(this).ToList())
        {
            behavior.Detach();
            _attached.Remove(behavior);
        }

        foreach (var behavior in this.Except(_attached).ToList())
        {
            behavior.Attach(_owner);
            _attached.Add(behavior);
        }
    }
}
