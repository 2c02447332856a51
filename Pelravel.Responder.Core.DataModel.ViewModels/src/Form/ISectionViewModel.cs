using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    /// <summary>
    /// An interface for sections.
    /// </summary>
    public interface ISectionViewModel : IFieldCollectionViewModel, IFormNavigationRoot
    {
        /// <summary>
        /// Gets information relating to the presence status
        /// </summary>
        PresenceInfoViewModel PresenceInfo { get; }

        /// <summary>
        /// Whether the section contains only rich text
        /// </summary>
        bool ContainsOnlyRichText { get; }
    }
}
