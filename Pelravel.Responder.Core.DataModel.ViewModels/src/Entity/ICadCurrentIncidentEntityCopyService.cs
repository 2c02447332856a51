using System;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    /// <summary>
    /// Service that provides CAD entity copy support.
    /// </summary>
    public interface ICadCurrentIncidentEntityCopyService
    {

        /// <summary>
        /// Shows the copy from current incident dialog.
        /// </summary>
        /// <param name="targetFormInfo">The target form information.</param>
        /// <param name="copyAction">The copy action.</param>
        void ShowCopyFromCurrentIncidentDialog(TargetFormInfo targetFormInfo, Action<IIncidentImportData> copyAction);
    }
}
