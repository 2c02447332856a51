/*
 * Defines how a section view model is built from a section model, the shared form context and the
 * composite node that owns it.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    /// <summary>
    /// The third argument is the composite node the new section belongs to.
    /// </summary>
    public interface ISectionViewModelFactory
    {
        /// <summary>
        ///     Gets a view model for a section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="formViewModelContext">The form view model context.</param>
        /// <returns>
        ///     A view model for the section passed.
        /// </returns>
        ISectionViewModel CreateViewModel(ISection section, IFormViewModelContext formViewModelContext,
            ICompositeNodeViewModel editableFormViewModel);
    }
}
