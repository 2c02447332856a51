/*
 * Selection-change event data; PanAndCenter, false by default, tells handlers whether to centre
 * the map.
 */
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Args;

public class SelectedChangedEventArgs : EventArgs
{
    public SelectedChangedEventArgs(bool panAndCenter = false)
    {
        PanAndCenter = panAndCenter;
    }

    public bool PanAndCenter { get; }
}
