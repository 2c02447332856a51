/*
 * Keeps an ordered list of ResponderRun pieces for a ResponderTextBlock. Every piece gets the text
 * block's DataContext and an Info holding its absolute offset within the combined text. Adding or
 * replacing a piece hooks its StateChanged event and binding, and removing or clearing unhooks
 * them. Any text or style change in a piece recomputes all offsets and raises the collection's own
 * StateChanged.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ResponderInlineCollection : ObservableCollection<ResponderRun>
{
    private readonly Binding _dataContextBinding;
    
    public event EventHandler StateChanged;

    public ResponderInlineCollection(ResponderTextBlock textBlock)
    {
        // One binding description is shared, and each SetBinding creates a separate OneWay binding
        // from the text block's DataContext to that run.
        _dataContextBinding = new Binding
        {
            Source = textBlock,
            Path = new PropertyPath(FrameworkElement.DataContextProperty),
            Mode = BindingMode.OneWay
        };
    }

    public string DisplayText => string.Join(string.Empty, Items.Select(x => x.DisplayText));

    protected override void SetItem(int index, ResponderRun item)
    {
        // Null items are dropped silently, so nothing is stored at that slot.
        if (item is null)
            return;
        
        RemoveHooks(this[index], false);
        AddHooks(item, false);

        base.SetItem(index, item);
        UpdateRunInfo();
    }

    protected override void InsertItem(int index, ResponderRun item)
    {
        if (item is null)
            return;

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
        // Passes false so offsets are not recomputed once per removed item.
        Items.ForEach(x => RemoveHooks(x, false));
        
        base.ClearItems();
    }

    private void AddHooks(ResponderRun run, bool updateRunInfo = true)
    {
        run.StateChanged += ItemOnStateChanged;
        run.SetBinding(FrameworkElement.DataContextProperty, _dataContextBinding);

        if (updateRunInfo)
            UpdateRunInfo();
    }
    
    private void RemoveHooks(ResponderRun run, bool updateRunInfo = true)
    {
        run.StateChanged -= ItemOnStateChanged;
        BindingOperations.ClearAllBindings(run);
        
        if (updateRunInfo)
            UpdateRunInfo();
    }

    private void ItemOnStateChanged(object sender, EventArgs e) => UpdateRunInfo();

    private void UpdateRunInfo()
    {
        // Offsets accumulate in item order: runs "ab" and "cde" get (0, 2) and (2, 3), and a null
        // text counts as length 0.
        var absoluteIndex = 0;
        foreach (var run in Items)
        {
            run.Info = new ResponderRunInfo(absoluteIndex, run.DisplayText?.Length ?? 0);
            absoluteIndex += run.Info.Length;
        }

        StateChanged?.Invoke(this, EventArgs.Empty);
    }
}
