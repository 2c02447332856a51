/*
 * Internal root of a form, with a lock object and a form category; edits run through a callback
 * that is given an update context.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

public interface IInternalRootNode : IRootNode, IInternalNode, IHasEffectiveMode
{
    object Lock { get; }

    FormCategory? FormCategory { get; }

    void Edit(Action<IFormUpdateContext> update);

    /// <summary>
    /// OnEntityCopied and OnVictimReceiptIssued likewise receive the context along with the entity
    /// data.
    /// </summary>
    void OnEntityCopied(IEntityData entity, IFormUpdateContext context);

    void OnVictimReceiptIssued(IEntityData entity, IVictimReceiptData victimReceiptData, IFormUpdateContext context);
}
