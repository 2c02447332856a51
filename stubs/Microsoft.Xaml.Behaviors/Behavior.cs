/*
 * Stand-in for Microsoft.Xaml.Behaviors (WPF behaviours), which no package serves here: a small
 * working replacement with only the members the project calls. A behaviour is attached to one
 * element, runs OnAttached, and runs OnDetaching when it is taken off again. It is a Freezable so
 * that, inside Interaction.Behaviors, its own bindings see the element's DataContext.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors;

public abstract class Behavior : Animatable
{
    protected DependencyObject? AssociatedObject { get; private set; }

    public void Attach(DependencyObject associatedObject)
    {
        if (ReferenceEquals(associatedObject, AssociatedObject))
        {
            return;
        }

        if (AssociatedObject != null)
        {
            throw new InvalidOperationException("A behaviour can be attached to one element only.");
        }

        AssociatedObject = associatedObject;
        OnAttached();
    }

    public void Detach()
    {
        if (AssociatedObject == null)
        {
            return;
        }

        OnDetaching();
        AssociatedObject = null;
    }

    protected virtual void OnAttached()
    {
    }

    protected virtual void OnDetaching()
    {
    }

    protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType())!;
}

public abstract class Behavior<T> : Behavior
    where T : DependencyObject
{
    protected new T AssociatedObject => (T)base.AssociatedObject!;
}
