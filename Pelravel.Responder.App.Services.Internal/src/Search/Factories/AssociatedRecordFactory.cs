/*
 * Converts associated-record DTOs from either the search or the records gateway into one
 * AssociatedRecords collection. Both public overloads pass a type-specific converter to a shared
 * generic Create, which handles empty input. Each converter reduces its DTO to the same fields.
 * CreateAssociatedRecord then works out the record type and, for documents only, looks up the form
 * spec by CcRmsName.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories
{
    /// <summary>
    /// AvailableSpec is read from the injected spec service for each document record rather than
    /// cached here.
    /// </summary>
    public class AssociatedRecordFactory : IAssociatedRecordFactory
    {
        private readonly ILogger<AssociatedRecordFactory> _logger;
        private readonly ISpecService _specService;

        public AssociatedRecordFactory(
            ILogger<AssociatedRecordFactory> logger,
            ISpecService specService
        )
        {
            _logger = logger;
            _specService = specService;
        }

        public IAssociatedRecords Create(ICollection<Pelravel.Responder.Core.GatewayClients.Generated.Search.AssociatedRecord>? associatedRecordDtos)
        {
            return Create(CreateAssociatedRecordFromSearchDto, associatedRecordDtos);
        }

        public IAssociatedRecords Create(ICollection<Pelravel.Responder.Core.GatewayClients.Generated.Records.AssociatedRecord>? associatedRecordDtos)
        {
            return Create(CreateAssociatedRecordFromRecordsDto, associatedRecordDtos);
        }

        private IAssociatedRecords Create<T>(Func<T, AssociatedRecord> recordCreator, ICollection<T>? associatedRecordDtos)
        {
            // Null and empty input both return the shared AssociatedRecords.Empty rather than a
            // new instance.
            if (associatedRecordDtos == null || associatedRecordDtos.Count == 0)
            {
                return AssociatedRecords.Empty;
            }

            // ToList converts every DTO at once, so unknown-type warnings are logged during Create
            // itself.
            return new AssociatedRecords(associatedRecordDtos.Select(recordCreator).ToList());
        }

        private AssociatedRecord CreateAssociatedRecordFromSearchDto(Pelravel.Responder.Core.GatewayClients.Generated.Search.AssociatedRecord dto)
        {
            // Only the Document enum value counts as a document; every other type falls through to
            // the name check.
            var isDocument = dto.Type == Pelravel.Responder.Core.GatewayClients.Generated.Search.AssociatedRecordType.Document;

            return CreateAssociatedRecord(isDocument, dto.DocumentId, dto.CcRmsName, dto.Relationships, dto.Label, dto.Description, dto.WhenAssociated);
        }

        private AssociatedRecord CreateAssociatedRecordFromRecordsDto(Pelravel.Responder.Core.GatewayClients.Generated.Records.AssociatedRecord dto)
        {
            var isDocument = dto.Type == Pelravel.Responder.Core.GatewayClients.Generated.Records.AssociatedRecordType.Document;

            return CreateAssociatedRecord(isDocument, dto.DocumentId, dto.CcRmsName, dto.Relationships, dto.Label, dto.Description, dto.WhenAssociated);
        }

        private AssociatedRecord CreateAssociatedRecord(bool isDocument, string id, string ccRmsName, ICollection<string>? relationships, string? label, string? description, DateTimeOffset? whenAssociated)
        {
            var type = CalculateType(isDocument, ccRmsName);
            // Non-document records never get a form spec.
            var formSpec = type == RecordType.Document ? _specService.AvailableSpec.GetFormByCcRmsName(ccRmsName) : null;

            return new AssociatedRecord(id, type, ccRmsName, formSpec, relationships, label, description, whenAssociated);
        }

        private RecordType CalculateType(bool isDocument, string ccRmsName)
        {
            // The document flag wins over the name: a document with CcRmsName "person" is still
            // Document.
            if (isDocument) return RecordType.Document;

            // Matching is exact and case-sensitive: "vehicle" gives Vehicle, but "Vehicle" logs a
            // warning and gives None.
            switch (ccRmsName)
            {
                case "person": return RecordType.Person;
                case "vehicle": return RecordType.Vehicle;
                case "organization": return RecordType.Organization;
                case "property": return RecordType.Property;
                default:
                    _logger.LogWarning("Unknown CcRmsName {ccRmsName} for rmsEntity", ccRmsName);
                    return RecordType.None;
            }
        }
    }
}
