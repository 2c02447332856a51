/*
 * Defines contracts for writing entity data into form fields or entity sinks, and for writing
 * imported form, incident or entity data into a form chosen by its id.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public interface IEntityCopyService
    {
       
        void SetEntityData(IField node, IEntityData entityData);
        
        /// <summary>
        /// Each sink is keyed by its MasterEntity. completeAction takes a string once the copy is
        /// done.
        /// </summary>
        void SetEntityData(IDictionary<MasterEntity, IEntitySink> entitySinks, IReadOnlyList<IEntityData> entityData, Action<string> completeAction);
        
    }

    /// <summary>
    /// The three overloads differ only in the kind of import or entity data written into the form
    /// named by formId.
    /// </summary>
    public interface IEntityFormCopyService
    {
        void SetEntityData(string formId, IFormImportData data);
        
        void SetEntityData(string formId, IIncidentImportData data);
        
        void SetEntityData(string formId, IEntityData data);
    }
}
