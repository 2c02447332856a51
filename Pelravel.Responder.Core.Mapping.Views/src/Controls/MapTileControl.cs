/*
 * Chooses how a basemap tile presents itself and drives a two-basemap toggle. Changes to BaseMaps
 * or ControlLayersCommand run RefreshState, which first picks TileStyle and then derives
 * AlternateBaseMap from that style. Changes to SelectedBaseMap only re-derive the alternate.
 * SwitchCommand makes the alternate the selection, which fires the selected-basemap callback and
 * turns the old selection into the new alternate, so repeated presses toggle between the two maps.
 * HasLayers feeds the style choice but has no change callback of its own, so a new value takes
 * effect only on the next refresh.
 */
using System.Linq;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Core.Mapping.Views.Controls
{
    public class MapTileControl : System.Windows.Controls.Control
    {
        /// <summary>
        /// Defaults to Panel until a refresh runs; UpdateStyle overwrites any value set from
        /// outside whenever BaseMaps or ControlLayersCommand changes.
        /// </summary>
        public static readonly DependencyProperty TileStyleProperty = DependencyProperty.Register("TileStyle", typeof(TileControlStyle), typeof(MapTileControl), new PropertyMetadata(TileControlStyle.Panel));

        public static readonly DependencyProperty ControlLayersCommandProperty = DependencyProperty.Register("ControlLayersCommand", typeof(ICommand), typeof(MapTileControl), new PropertyMetadata(null, OnControlLayersCommandChanged));

        public static readonly DependencyProperty HasLayersProperty = DependencyProperty.Register("HasLayers", typeof(bool), typeof(MapTileControl), new PropertyMetadata(false));

        public static readonly DependencyProperty BaseMapsProperty = DependencyProperty.Register("BaseMaps", typeof(IReadOnlyCollection<IBaseMapViewModel>), typeof(MapTileControl), new PropertyMetadata(null, OnBaseMapsChanged));

        public static readonly DependencyProperty SelectedBaseMapProperty = DependencyProperty.Register("SelectedBaseMap", typeof(IBaseMapViewModel), typeof(MapTileControl), new PropertyMetadata(null, OnSelectedBaseMapChanged));

        public static readonly DependencyProperty AlternateBaseMapProperty = DependencyProperty.Register("AlternateBaseMap", typeof(IBaseMapViewModel), typeof(MapTileControl), new PropertyMetadata(null));

        public static readonly DependencyProperty SwitchCommandProperty = DependencyProperty.Register("SwitchCommand", typeof(ActionCommand), typeof(MapTileControl), new PropertyMetadata(null));

        public MapTileControl()
        {
            // Built once per instance. Its can-execute test looks only at the style, while Switch
            // also requires an alternate, so pressing it when there is no alternate does nothing.
            SwitchCommand = new ActionCommand(Switch, () => TileStyle == TileControlStyle.Switcher);
        }

        public TileControlStyle TileStyle
        {
            get => (TileControlStyle)GetValue(TileStyleProperty);
            set => SetValue(TileStyleProperty, value);
        }

        public ICommand ControlLayersCommand
        {
            get => (ICommand) GetValue(ControlLayersCommandProperty);
            set => SetValue(ControlLayersCommandProperty, value);
        }

        public bool HasLayers
        {
            get => (bool) GetValue(HasLayersProperty);
            set => SetValue(HasLayersProperty, value);
        }

        public IReadOnlyCollection<IBaseMapViewModel> BaseMaps
        {
            get => (IReadOnlyCollection<IBaseMapViewModel>) GetValue(BaseMapsProperty);
            set => SetValue(BaseMapsProperty, value);
        }

        public IBaseMapViewModel SelectedBaseMap
        {
            get => (IBaseMapViewModel) GetValue(SelectedBaseMapProperty);
            set => SetValue(SelectedBaseMapProperty, value);
        }

        public IBaseMapViewModel AlternateBaseMap
        {
            get => (IBaseMapViewModel) GetValue(AlternateBaseMapProperty);
            set => SetValue(AlternateBaseMapProperty, value);
        }

        public ActionCommand SwitchCommand
        {
            get => (ActionCommand) GetValue(SwitchCommandProperty);
            set => SetValue(SwitchCommandProperty, value);
        }

        static MapTileControl()
        {
            // Points the control at the default style keyed by its own type, so its template comes
            // from the theme resources rather than from the base Control style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MapTileControl), new FrameworkPropertyMetadata(typeof(MapTileControl)));
        }

        private static void OnBaseMapsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MapTileControl mapTile)
            {
                mapTile.RefreshState();
            }
        }

        private static void OnControlLayersCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MapTileControl mapTile)
            {
                mapTile.RefreshState();
            }
        }

        /// <summary>
        /// Order matters: UpdateAlternateBasemap reads TileStyle, so the style must be settled
        /// first or the alternate would be computed for the old mode.
        /// </summary>
        private void RefreshState()
        {
            UpdateStyle();
            UpdateAlternateBasemap();
        }

        private static void OnSelectedBaseMapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MapTileControl mapTile)
            {
                mapTile.OnSelectedBaseMapChanged();
            }
        }

        private void OnSelectedBaseMapChanged()
        {
            UpdateAlternateBasemap();
        }

        private void UpdateAlternateBasemap()
        {
            // Picks the first basemap that is not the selection. With [A, B] and A selected this
            // gives B, and with nothing selected it gives A. Outside Switcher mode, or with
            // BaseMaps null, the alternate is null.
            AlternateBaseMap = TileStyle == TileControlStyle.Switcher ? BaseMaps?.FirstOrDefault(x => !Equals(x, SelectedBaseMap)) : null;
            // Tells bound buttons to re-query the command, because its enablement depends on the
            // style that was just computed.
            SwitchCommand?.RaiseCanExecuteChanged();
        }

        private bool CanSwitch()
        {
            return TileStyle == TileControlStyle.Switcher && AlternateBaseMap != null;
        }

        private void Switch()
        {
            if (CanSwitch())
            {
                // Setting the selection runs OnSelectedBaseMapChanged, which recomputes the
                // alternate: selecting B from [A, B] makes A the new alternate.
                SelectedBaseMap = AlternateBaseMap;
            }
        }

        private void UpdateStyle()
        {
            // Precedence is Panel, then Switcher, then Popup. Layers with a command always win;
            // otherwise exactly two basemaps give the one-button switcher, and any other count,
            // including null, gives Popup. For example, HasLayers true with no command and two
            // basemaps yields Switcher.
            if (HasLayers && ControlLayersCommand != null)
            {
                TileStyle = TileControlStyle.Panel;
                return;
            }

            if(BaseMaps?.Count == 2)
            {
                TileStyle = TileControlStyle.Switcher;
                return;
            }

            TileStyle = TileControlStyle.Popup;
        }
    }

    public enum VerticalPosition
    {
        Top,
        Bottom
    }

    public enum InsetSide
    {
        Left,
        Right
    }

    public enum TileControlStyle
    {
        Panel,
        Popup,
        Switcher //One button style
    }
}
