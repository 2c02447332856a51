/*
 * Chooses one of three data templates for a file capture view model by reading its FileError when
 * the template is selected. Other items fall back to the base selector.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes.Media;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.Media.Capture.File;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class FileMediaTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// A template left unset means items with that error get no template.
        /// </summary>
        public DataTemplate None { get; set; }
        public DataTemplate ExceedsFileSize { get; set; }
        public DataTemplate Unknown { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is FileMediaCaptureViewModel fileCapture)
            {
                // The selection runs when the item is shown. WPF does not rerun a selector when
                // FileError later changes, so the first template stays until the content is
                // replaced.
                return fileCapture.FileError switch
                {
                    FileMediaCaptureError.None => None,
                    FileMediaCaptureError.ExceedsFileSize => ExceedsFileSize,
                    FileMediaCaptureError.Unknown => Unknown,
                    _ => throw new System.ArgumentOutOfRangeException()
                };
            }
            else
            {
                // Non-capture items, including null, get the base result, which is null, so no
                // template is applied.
                return base.SelectTemplate(item, container);
            }
        }
    }
}
