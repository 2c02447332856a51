using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Args
{
    public class SelectedChangedEventArgs : EventArgs
    {
        public SelectedChangedEventArgs(bool panAndCenter = false)
        {
            PanAndCenter = panAndCenter;
        }

        public bool PanAndCenter { get; }
    }
}
