/*
 * Lets the user flip the map between basemaps with one command. When BaseMaps or SelectedBaseMap
 * changes, UpdateAlternateBasemap sets AlternateBaseMap to the first basemap that differs from the
 * selection and asks SwitchCommand to requery. Running the command makes that alternate the new
 * selection. The selection's change callback then picks the next alternate. IsSwitcher is
 * recomputed only when BaseMaps changes, and it is true only while BaseMaps is null or holds at
 * most two entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.Views.Controls;

/// <summary>
/// An adorner for the map supporting basemap switching
/// </summary>
public class MapTileControl : Control
{
    /// <summary>
    /// Its change callback recomputes IsSwitcher, which overwrites any value set from outside.
    /// </summary>
    public static readonly DependencyProperty BaseMapsProperty =
        DependencyProperty.Register(nameof(BaseMaps), typeof(IReadOnlyCollection<IBasemap>), typeof(MapTileControl),
            new PropertyMetadata(default, OnBaseMapsChanged));

    public static readonly DependencyProperty SelectedBaseMapProperty =
        DependencyProperty.Register(nameof(SelectedBaseMap), typeof(IBasemap), typeof(MapTileControl),
            new PropertyMetadata(default, OnSelectedBaseMapChanged));

    public static readonly DependencyProperty AlternateBaseMapProperty =
        DependencyProperty.Register(nameof(AlternateBaseMap), typeof(IBasemap), typeof(MapTileControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty IsSwitcherProperty =
        DependencyProperty.Register(nameof(IsSwitcher), typeof(bool), typeof(MapTileControl), new PropertyMetadata(true));

    public static readonly DependencyProperty SwitchCommandProperty =
        DependencyProperty.Register(nameof(SwitchCommand), typeof(ActionCommand), typeof(MapTileControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Constructor.
    /// </summary>
    public MapTileControl()
    {
        // The command's can-execute check reads only IsSwitcher, while Switch itself also requires
        // a non-null alternate basemap.
        SwitchCommand = new ActionCommand(Switch, () => IsSwitcher);
    }

    /// <summary>
    /// Gets or sets the set of basemaps to be switched between.
    /// </summary>
    public IReadOnlyCollection<IBasemap> BaseMaps
    {
        get => (IReadOnlyCollection<IBasemap>)GetValue(BaseMapsProperty);
        set => SetValue(BaseMapsProperty, value);
    }

    /// <summary>
    /// Gets or sets the current basemap in use.
    /// </summary>
    public IBasemap SelectedBaseMap
    {
        get => (IBasemap)GetValue(SelectedBaseMapProperty);
        set => SetValue(SelectedBaseMapProperty, value);
    }

    /// <summary>
    /// Gets or sets the alternate basemap to switch to.
    /// </summary>
    public IBasemap AlternateBaseMap
    {
        get => (IBasemap)GetValue(AlternateBaseMapProperty);
        set => SetValue(AlternateBaseMapProperty, value);
    }

    /// <summary>
    /// Gets or sets whether the basemap switcher functions at all.
    /// </summary>
    public bool IsSwitcher
    {
        get => (bool)GetValue(IsSwitcherProperty);
        set => SetValue(IsSwitcherProperty, value);
    }

    /// <summary>
    /// Gets or sets thw switch command.
    /// </summary>
    public ActionCommand SwitchCommand
    {
        get => (ActionCommand)GetValue(SwitchCommandProperty);
        set => SetValue(SwitchCommandProperty, value);
    }

    /// <summary>
    /// Overriding the default style key makes the control look up its template in a style keyed by
    /// the MapTileControl type.
    /// </summary>
    static MapTileControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MapTileControl),
            new FrameworkPropertyMetadata(typeof(MapTileControl)));
    }

    private static void OnBaseMapsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MapTileControl me)
        {
            me.OnBaseMapsChanged();
        }
    }

    private void OnBaseMapsChanged()
    {
        // This is true when BaseMaps is null or has two or fewer items. For example, three
        // basemaps turn switching off, while two leave it on. It has to be set before
        // UpdateAlternateBasemap runs, because that method reads it.
        IsSwitcher = BaseMaps is not { Count: > 2 };
        UpdateAlternateBasemap();
    }

    private static void OnSelectedBaseMapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MapTileControl me)
        {
            me.OnSelectedBaseMapChanged();
        }
    }

    private void OnSelectedBaseMapChanged()
    {
        UpdateAlternateBasemap();
    }

    private void UpdateAlternateBasemap()
    {
        // Static Equals copes with a null selection, in which case the first basemap is picked.
        // With BaseMaps {A, B}, selecting A gives B and selecting B gives A. With only {A} and A
        // selected, the result is null. When IsSwitcher is false, the alternate is cleared.
        AlternateBaseMap = IsSwitcher ? BaseMaps?.FirstOrDefault(x => !Equals(x, SelectedBaseMap)) : null;
        // The requery lets bound buttons refresh their enabled state after the alternate or
        // IsSwitcher may have changed.
        SwitchCommand?.RaiseCanExecuteChanged();
    }

    private bool CanSwitch()
    {
        return IsSwitcher && AlternateBaseMap != null;
    }

    private void Switch()
    {
        if (CanSwitch())
        {
            // Assigning the selection fires OnSelectedBaseMapChanged, which recomputes
            // AlternateBaseMap, so repeated switches alternate between two basemaps.
            SelectedBaseMap = AlternateBaseMap;
        }
    }
}
