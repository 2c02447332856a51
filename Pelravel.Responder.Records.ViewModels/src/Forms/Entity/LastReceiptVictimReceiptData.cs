/*
 * Presents the receipt details last recorded for a victim as ILastVictimReceiptData, so earlier
 * receipt choices can be read back. The composite field's entity metadata is read once, at
 * construction, and every property then reads through to that last receipt.
 */
namespace Pelravel.Responder.Records.ViewModels.Forms.Entity
{
    using System.Collections.Generic;
    using Infrastructure.Util.Extensions;
    using Core.DataModel.Services.Form.Entity;
    using Core.DataModel.Services.Form.Field;

    internal class LastReceiptVictimReceiptData : ILastVictimReceiptData
    {
        private readonly IVictimReceiptMetaData _lastReceipt;

        public LastReceiptVictimReceiptData(ICompositeField field)
        {
            Victim = field;
            var entityMetadata = field.GetEntityMetadata();
            _lastReceipt = entityMetadata.LastReceipt;
        }

        public ICompositeField Victim { get; }
        /// <summary>
        /// A new, empty list is built on each read, so no primitive fields are ever exposed.
        /// </summary>
        public IReadOnlyList<IPrimitiveField> VictimFields => new List<IPrimitiveField>();
        public string CaseNumber => _lastReceipt.CaseNumber;
        public string Telephone => _lastReceipt.Telephone;
        public string Email => _lastReceipt.Email;
        public string Id => _lastReceipt.Id;
        public bool UseEmail => _lastReceipt.UseEmail;
        public bool UseWebPortal => _lastReceipt.UseWebPortal;
    }
}
