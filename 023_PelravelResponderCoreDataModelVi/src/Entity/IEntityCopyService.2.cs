using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public interface IEntityCopyService
    {
        void SetEntityData(IField node, IEntityData entityData);
        void SetEntityData(IDictionary<MasterEntity, IEntitySink> entitySinks, IReadOnlyList<IEntityData> entityData, Action<string> completeAction);

    }
}
