/*
 * Exposes an ArcGIS label definition to view-model code as bindable properties. Every getter reads
 * straight from the wrapped definition, and every setter writes through to it, raising a
 * property-change notification only when the value actually differs. The strategy properties
 * translate between the ArcGIS enums and the app's own enums through MapLabelDefinitionExtensions.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
    public class MapLabelDefinition : BaseViewModel, IMapLabelDefinition
    {
        public MapLabelDefinition(LabelDefinition labelDefinition)
        {
            LabelDefinition = labelDefinition;
        }

        /// <summary>
        /// Changes made directly on this object bypass the notifications below.
        /// </summary>
        public LabelDefinition LabelDefinition { get; }

        public double MinScale
        {
            get => LabelDefinition.MinScale;
            set
            {
                // Static object.Equals boxes the doubles and uses double.Equals, so NaN counts as
                // equal to NaN and setting NaN twice raises nothing.
                if (!Equals(LabelDefinition.MinScale, value))
                {
                    LabelDefinition.MinScale = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double MaxScale 
        {
            get => LabelDefinition.MaxScale;
            set
            {
                if (!Equals(LabelDefinition.MaxScale, value))
                {
                    LabelDefinition.MaxScale = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double Priority
        {
            get => LabelDefinition.Priority;
            set
            {
                if (!Equals(LabelDefinition.Priority, value))
                {
                    LabelDefinition.Priority = (int)value;
                    RaisePropertyChanged();
                }
            }
        }

        public MapLabelDeconflictionStrategy DeconflictionStrategy
        {
            get => LabelDefinition.DeconflictionStrategy.ToMapLabelDeconflictionStrategy();
            set
            {
                // The comparison goes through the getter, so an underlying value with no app-side
                // counterpart makes the setter throw ArgumentOutOfRangeException before anything
                // is written.
                if (!Equals(DeconflictionStrategy, value))
                {
                    LabelDefinition.DeconflictionStrategy = value.ToLabelDeconflictionStrategy();
                    RaisePropertyChanged();
                }
            }
        }

        public MapLabelOverlapStrategy FeatureInteriorOverlapStrategy
        {
            get => LabelDefinition.FeatureInteriorOverlapStrategy.ToMapLabelOverlapStrategy();
            set
            {
                // Same check-then-convert order as DeconflictionStrategy; an unmapped value on
                // either side throws rather than being written.
                if (!Equals(FeatureInteriorOverlapStrategy, value))
                {
                    LabelDefinition.FeatureInteriorOverlapStrategy = value.ToLabelOverlapStrategy();
                    RaisePropertyChanged();
                }
            }
        }
    }
}
