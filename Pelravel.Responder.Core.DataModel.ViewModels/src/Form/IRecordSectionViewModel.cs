/*
 * Defines a section that adds a title and a subtitle for a record.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    /// <summary>
    /// An interface for record sections.
    /// </summary>
    public interface IRecordSectionViewModel : ISectionViewModel
    {
        string Title { get; }

        string Subtitle { get; }
    }
}
