namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText
{
    /// <summary>
    /// A tooltip for any rich text button.
    /// </summary>
    public enum RichTextTooltip
    {
        /// <summary>
        /// Align tooltip.
        /// </summary>
        Align,

        /// <summary>
        /// Align center tooltip.
        /// </summary>
        AlignCenter,

        /// <summary>
        /// Align justify tool.
        /// </summary>
        AlignJustify,

        /// <summary>
        /// Align left tooltip.
        /// </summary>
        AlignLeft,

        /// <summary>
        /// Align right tooltip.
        /// </summary>
        AlignRight,

        /// <summary>
        /// Block quote tooltip.
        /// </summary>
        BlockQuote,

        /// <summary>
        /// Clear formatting tooltip.
        /// </summary>
        ClearFormatting,

        /// <summary>
        /// Decrease font size tooltip.
        /// </summary>
        DecreaseFontSize,

        /// <summary>
        /// Decrease indentation tooltip.
        /// </summary>
        DecreaseIndentation,

        /// <summary>
        /// Font tooltip.
        /// </summary>
        Font,

        /// <summary>
        /// Font size tooltip.
        /// </summary>
        FontSize,

        /// <summary>
        /// Highlight color tooltip.
        /// </summary>
        HighlightColor,

        /// <summary>
        /// Hyper link tooltip.
        /// </summary>
        Hyperlink,

        /// <summary>
        /// Increase font size tooltip.
        /// </summary>
        IncreaseFontSize,

        /// <summary>
        /// Increase indentation tooltip.
        /// </summary>
        IncreaseIndentation,

        /// <summary>
        /// Redo tooltip.
        /// </summary>
        Redo,

        /// <summary>
        /// Styles tooltip.
        /// </summary>
        Styles,

        /// <summary>
        /// Text color tooltip.
        /// </summary>
        TextColor,

        /// <summary>
        /// Toggle bold tooltip.
        /// </summary>
        ToggleBold,

        /// <summary>
        /// Toggle bullets tooltip.
        /// </summary>
        ToggleBullets,

        /// <summary>
        /// Toggle italic tooltip.
        /// </summary>
        ToggleItalic,

        /// <summary>
        /// Toggle numbering tooltip.
        /// </summary>
        ToggleNumbering,

        /// <summary>
        /// Toggle strike through tooltip.
        /// </summary>
        ToggleStrikethrough,

        /// <summary>
        /// Toggle underline tooltip.
        /// </summary>
        ToggleUnderline,

        /// <summary>
        /// Undo tooltip.
        /// </summary>
        Undo,
    }
}
