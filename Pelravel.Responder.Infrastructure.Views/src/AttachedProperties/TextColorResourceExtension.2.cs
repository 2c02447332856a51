/*
 * Looks up a resource the way a StaticResource reference does. When the result is a partly
 * transparent Color, it returns the color with alpha raised by 30 percent, capped at 255; any
 * other value passes through unchanged.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties {
    /// <inheritdoc/>
    [MarkupExtensionReturnType(typeof(Color))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class TextColorResourceExtension : MarkupExtension {
        [ConstructorArgument("resourceKey")]
        public object ResourceKey {
            // Forwards to the wrapped StaticResourceExtension, so the constructor argument and
            // XAML property syntax set the same key.
            get => _staticResource.ResourceKey;
            set => _staticResource.ResourceKey = value;
        }

        public TextColorResourceExtension(object resourceKey) {
            _staticResource = new StaticResourceExtension(resourceKey);
        }

        public TextColorResourceExtension() {
            _staticResource = new StaticResourceExtension();
        }

        private readonly StaticResourceExtension _staticResource;

        public override object ProvideValue(IServiceProvider serviceProvider) {
            var color = _staticResource.ProvideValue(serviceProvider);
            try {
                if (color is Color legacyColor) {
                    // Example: alpha 100 becomes 130, and alpha 200 gives 260, which is capped to
                    // 255. Fully opaque colors skip this step.
                    if (legacyColor.A < 255) return Color.FromArgb(Convert.ToByte(Math.Min(255, legacyColor.A * 1.3)), legacyColor.R, legacyColor.G, legacyColor.B);
                }
            }
            catch (Exception) {
                //ignore
            }

            return color;
        }
    }
}
