/*
 * Chooses a data template for a file capture view model based on its FileError value. Items of any
 * other type are handed to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Records.ViewModels.Notes.Media;

namespace Pelravel.Responder.Records.Views.Converters
{
    public class FileMediaTemplateSelector : DataTemplateSelector
    {
        public DataTemplate None { get; set; }
        public DataTemplate ExceedsFileSize { get; set; }
        public DataTemplate Unknown { get; set; }

        public override DataTemplate SelectTemplate(object item,
                                                    DependencyObject container)
        {
            // An undefined error value throws. A template property left unset returns null, and
            // WPF then falls back to its default presentation of the item.
            if (item is FileMediaCaptureViewModel viewModel)
            {
                return viewModel.FileError switch
                       {
                           Core.Media.Capture.File.FileMediaCaptureError.None => None,
                           Core.Media.Capture.File.FileMediaCaptureError.ExceedsFileSize => ExceedsFileSize,
                           Core.Media.Capture.File.FileMediaCaptureError.Unknown => Unknown,
                           _ => throw new System.ArgumentOutOfRangeException()
                       };
            }

            // The base DataTemplateSelector returns null, so non-capture items get no template
            // from here.
            return base.SelectTemplate(item, container);
        }
    }
}
