/*
 * A XAML markup extension that looks up a colour resource by key and, when the colour is partly
 * transparent, returns it with its alpha raised by 30 percent, capped at fully opaque. Resources
 * that are not a Color, and opaque colours, come back unchanged.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    [MarkupExtensionReturnType(typeof (Color))]
    [Localizability(LocalizationCategory.NeverLocalize)]
    public class TextColorResourceExtension : MarkupExtension
    {
        #region Private Fields

        /// <summary>
        /// Performs the actual resource lookup; ResourceKey reads and writes this object's key.
        /// </summary>
        private readonly StaticResourceExtension _staticResource;

        #endregion Private Fields

        #region Public Constructors

        public TextColorResourceExtension(object resourceKey)
        {
            _staticResource = new StaticResourceExtension(resourceKey);
        }

        public TextColorResourceExtension()
        {
            _staticResource = new StaticResourceExtension();
        }

        #endregion Public Constructors

        #region Public Properties

        [ConstructorArgument("resourceKey")]
        public object ResourceKey
        {
            get { return _staticResource.ResourceKey; }
            set { _staticResource.ResourceKey = value; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Example: A = 128 gives 128 * 1.3 = 166.4, which Convert.ToByte rounds to 166; A = 200
        /// gives 260, which Math.Min caps at 255. R, G and B are kept. Any exception during the
        /// conversion is swallowed, and the resolved value is returned as it is.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            object value = _staticResource.ProvideValue(serviceProvider);
            try
            {
                if (value is Color color)
                {
                    if (color.A < 255)
                    {
                        return Color.FromArgb(
                            Convert.ToByte(Math.Min(255, color.A * 1.3)),
                            color.R,
                            color.G,
                            color.B);
                    }
                }
            }
            catch (Exception)
            {
                //ignore exceptions
            }

            return value;
        }

        #endregion Public Methods
    }
}
