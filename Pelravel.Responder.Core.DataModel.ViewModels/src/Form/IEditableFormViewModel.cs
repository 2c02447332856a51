/*
 * Defines the view model of a form that can be edited, exposing its id, its form information and
 * an observable list of section view models.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Collections;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface IEditableFormViewModel : ICompositeNodeViewModel
    {
        /// <summary>
        /// Gets the form identifier.
        /// </summary>
        /// <value>
        /// The form identifier.
        /// </value>
        string FormId { get; }

        /// <summary>
        /// Gets the form information.
        /// </summary>
        /// <value>
        /// The form information.
        /// </value>
        IFormInfo FormInfo { get; }

        /// <summary>
        ///     Gets the sections.
        /// </summary>
        /// <value>
        ///     The sections.
        /// </value>
        ObservableList<ISectionViewModel> Sections { get; }
    }
}
