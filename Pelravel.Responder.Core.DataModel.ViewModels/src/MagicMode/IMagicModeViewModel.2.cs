using System;
using System.Windows.Input;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode
{
    /// <summary>
    /// Magic Mode View Model
    /// </summary>
    public interface IMagicModeViewModel : IRequestIssueFocus, IDestructible
    {
        /// <summary>
        /// Raised whenever IsOpen is changed
        /// </summary>
        event EventHandler IsOpenChanged;

        /// <summary>
        /// Gets the current stage that we are trying to unblock from
        /// </summary>
        CompletenessStage FixingIssuesForStage { get; }

        /// <summary>
        /// Gets a value indicating whether we are in Magic Mode.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Gets the Next Command
        /// </summary>
        ICommand NextCommand { get; }

        /// <summary>
        /// Gets the Previous Command
        /// </summary>
        ICommand PreviousCommand { get; }

        /// <summary>
        /// Gets the Close Command
        /// </summary>
        ICommand CloseCommand { get; }

        /// <summary>
        /// Enters the magic mode.
        /// </summary>
        /// <param name="fixingIssuesForStage">Which stage we will use if the user starts magic mode.</param>
        void Open(CompletenessStage fixingIssuesForStage);

        /// <summary>
        /// Closes the magic mode
        /// </summary>
        void Close();

        /// <summary>
        /// Notify when a Node errors is changed
        /// </summary>
        /// <param name="errorInfo">Error Info</param>
        void NotifyNodeErrorsChanged(IBaseDataError errorInfo);

        /// <summary>
        /// Notify when a field lost focus
        /// </summary>
        /// <param name="field">field</param>
        void NotifyFieldFocusChanged(IPrimitiveBaseFieldViewModel field);
    }
}
