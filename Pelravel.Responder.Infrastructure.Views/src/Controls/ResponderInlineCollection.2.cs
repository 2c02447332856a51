/*
 * Holds the ordered runs of a ResponderTextBlock and binds each run's DataContext one-way to the
 * text block's. It keeps every run's Info set to the run's start offset and length within the
 * joined display text. Inserting, replacing or removing a run, or a StateChanged raised by a run,
 * recomputes all offsets and raises this collection's StateChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ResponderInlineCollection : ObservableCollection<ResponderRun>
{
    public event EventHandler StateChanged;
    
    private readonly Binding _dataContextBinding;

    public ResponderInlineCollection(ResponderTextBlock textBlock)
    {
        // One binding description is reused, and each SetBinding call in AddHooks creates a
        // separate binding for that run.
        _dataContextBinding = new Binding
        {
            Source = textBlock,
            Path = new PropertyPath(FrameworkElement.DataContextProperty),
            Mode = BindingMode.OneWay,
        };
    }

    public string DisplayText =>
        string.Join(String.Empty, Items.Select(x => x.DisplayText));

    protected override void SetItem(int index, ResponderRun item)
    {
        // A null replacement is ignored, and the old run at that index stays in place and stays
        // hooked.
        if (item == null)
        {
            return;
        }

        // The hooks are changed with false, so offsets are recomputed once after the base call,
        // when the new run is already in the list.
        RemoveHooks(this[index], false);
        AddHooks(item, false);
        base.SetItem(index, item);
        UpdateRunInfo();
    }

    protected override void InsertItem(int index, ResponderRun item)
    {
        if (item == null)
        {
            return;
        }

        AddHooks(item, false);
        base.InsertItem(index, item);
        UpdateRunInfo();
    }

    protected override void RemoveItem(int index)
    {
        RemoveHooks(this[index], false);
        base.RemoveItem(index);
        UpdateRunInfo();
    }

    protected override void ClearItems()
    {
        // Every run is unhooked before the base call removes them. Offsets are not recomputed
        // here.
        Items.ForEach(x => RemoveHooks(x, false));
        base.ClearItems();
    }

    private void AddHooks(ResponderRun run, bool updateRunInfo = true)
    {
        run.StateChanged += ItemOnStateChanged;
        run.SetBinding(FrameworkElement.DataContextProperty, _dataContextBinding);
        if (updateRunInfo)
        {
            UpdateRunInfo();
        }
    }

    private void RemoveHooks(ResponderRun run, bool updateRunInfo = true)
    {
        run.StateChanged -= ItemOnStateChanged;
        BindingOperations.ClearAllBindings(run);
        if (updateRunInfo)
        {
            UpdateRunInfo();
        }
    }

    private void ItemOnStateChanged(object sender, EventArgs e)
    {
        UpdateRunInfo();
    }

    private void UpdateRunInfo()
    {
        // Offsets add up in list order: runs of length 3 and 5 get (0, 3) and (3, 5). A null
        // display text counts as length 0.
        var nextIndex = 0;
        foreach (var run in Items)
        {
            run.Info= new ResponderRunInfo(nextIndex, run.DisplayText?.Length ?? 0);
            nextIndex += run.Info.Length;
        }

        StateChanged?.Invoke(this,EventArgs.Empty);
    }
}
