using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Globalization;


namespace Pelravel.Responder.App.Views.Records.TextEditing.TextRendering;


public class EditorTextRunProperties : TextRunProperties
{
    #region Constructors
    /// <summary>
    /// Throws ArgumentNullException for a null typeface. Through ValidateCulture it also throws for
    /// a null, neutral or invariant culture; the other arguments are stored as given.
    /// </summary>
    public EditorTextRunProperties(Typeface typeface, double pixelsPerDip, double size, double hintingSize, TextDecorationCollection textDecorations, Brush foregroundBrush, Brush backgroundBrush, BaselineAlignment baselineAlignment, CultureInfo culture)
    {
        if (typeface == null)
        {
            throw new ArgumentNullException("typeface");
        }
        ValidateCulture(culture);

        base.PixelsPerDip = pixelsPerDip;

        Typeface = typeface;
        FontRenderingEmSize = size;
        FontHintingEmSize = hintingSize;
        TextDecorations = textDecorations;
        ForegroundBrush = foregroundBrush;
        BackgroundBrush = backgroundBrush;
        BaselineAlignment = baselineAlignment;
        CultureInfo = culture;
    }

    /// <summary>
    /// Uses the font size for both rendering and hinting, draws no background, sits on the baseline
    /// and takes the current UI culture; this path runs no culture check.
    /// </summary>
    public EditorTextRunProperties(EditorFontRendering newRender,
        double pixelsPerDip)
    {
        Typeface = newRender.Typeface;
        FontRenderingEmSize = newRender.FontSize;
        FontHintingEmSize = newRender.FontSize;
        TextDecorations = newRender.TextDecorations;
        ForegroundBrush = newRender.TextColor;
        BackgroundBrush = null;
        BaselineAlignment = BaselineAlignment.Baseline;
        CultureInfo = CultureInfo.CurrentUICulture;
        PixelsPerDip = pixelsPerDip;
    }
    #endregion

    #region TextRunProperties
    public override Typeface Typeface
    {
        get;
    }

    public override double FontRenderingEmSize
    {
        get;
    }

    public override double FontHintingEmSize
    {
        get;
    }

    public override TextDecorationCollection TextDecorations
    {
        get;
    }

    public override Brush ForegroundBrush
    {
        get;
    }

    public override Brush BackgroundBrush
    {
        get;
    }

    public override BaselineAlignment BaselineAlignment
    {
        get;
    }

    public override CultureInfo CultureInfo
    {
        get;
    }

    /// <summary>
    /// These three return null on every instance, so runs built here supply no typography features,
    /// text effects or number substitution.
    /// </summary>
    public override TextRunTypographyProperties TypographyProperties
    {
        get
        {
            return null;
        }
    }

    public override TextEffectCollection TextEffects
    {
        get
        {
            return null;
        }
    }

    public override NumberSubstitution NumberSubstitution
    {
        get
        {
            return null;
        }
    }
    #endregion

    #region Validation
    /// <summary>
    /// A specific culture such as en-US passes; a neutral one such as en, or the invariant culture,
    /// throws ArgumentException.
    /// </summary>
    private static void ValidateCulture(CultureInfo culture)
    {
        if (culture == null)
        {
            throw new ArgumentNullException("culture");
        }
        if (culture.IsNeutralCulture ||
            culture.Equals(CultureInfo.InvariantCulture))
        {
            throw new ArgumentException("Specific Culture Required", "culture");
        }
    }
    #endregion
}
