/*
 * Chooses an item container style from the runtime type of each item in a Bolo field list. The
 * checks run in a fixed order: section view models first, then primitive text fields, image fields
 * and the infinite scroll spacer. Anything else gets Field. The styles are plain properties, so
 * one left unset yields a null style.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Bolo.Fields;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Bolo.Selectors
{
    public class BoloFieldStyleSelector : StyleSelector
    {
        public Style Section { get; set; }

        public Style TextField { get; set; }

        public Style ImagesField { get; set; }
        
        public Style Field { get; set; }
        
        public Style ScrollSpacer { get; set; }
        
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The first matching test wins, so an item matching more than one type gets the
            // earliest style.
            return 
                item is BaseBoloSectionViewModel ? Section :
                item is BoloPrimitiveTextFieldViewModel ? TextField :
                item is BoloPrimitiveImagesFieldViewModel ? ImagesField :
                item is InfiniteScrollSpacer ? ScrollSpacer :
                Field;
        }
    }
}
