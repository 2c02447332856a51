/*
 * Chooses a data template for each item in a Bolo field list. It uses the same type order as the
 * matching style selector: sections, primitive text fields, image fields, scroll spacer, then
 * Field for everything else. Keep the two selectors in step so each item's style and template
 * agree.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Bolo.Fields;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Bolo.Selectors
{
    public class BoloFieldTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Section { get; set; }

        public DataTemplate TextField { get; set; }

        public DataTemplate ImagesField { get; set; }
        
        public DataTemplate Field { get; set; }

        public DataTemplate ScrollSpacer { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // An unset template property returns null for its matching items.
            return 
                item is BaseBoloSectionViewModel ? Section :
                item is BoloPrimitiveTextFieldViewModel ? TextField :
                item is BoloPrimitiveImagesFieldViewModel ? ImagesField :
                item is InfiniteScrollSpacer ? ScrollSpacer :
                Field;
        }
    }
}
