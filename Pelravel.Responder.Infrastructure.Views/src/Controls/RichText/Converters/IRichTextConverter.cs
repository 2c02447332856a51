using System.Windows;

namespace Pelravel.Responder.Infrastructure.Views.Controls.RichText.Converters
{
    /// <summary>
    /// Describes a converter backend for <see cref="RichTextEditor"/>.
    /// </summary>
    public interface IRichTextConverter
    {
        /// <summary>
        /// Gets the text from the <see cref="RichTextBox"/> and converts it to a string.
        /// </summary>
        /// <param name="editor">Editor to read from.</param>
        /// <returns>The text of the rich text box.</returns>
        string GetText(RichTextEditor editor);

        /// <summary>
        /// Converts the specified string into the <see cref="RichTextBox"/> specific format.
        /// </summary>
        /// <remarks>The string may not be in the correct format for a <see cref="RichTextBox"/>.</remarks>
        /// <param name="editor">Editor to set text to.</param>
        /// <param name="text">Text to set.</param>
        void SetText(RichTextEditor editor, string text);
    }
}
