using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Models.Unit.Updates;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    /// <inheritdoc cref="ICadUnitCapabilities" />
    public class CadUnitCapabilities : BaseUnitSubModelCollection<string, ICadUnitCapability, CadUnitCapability>, ICadUnitCapabilities
    {
        private readonly ICadCodedValueSource _codedValueSource;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">Parent unit.</param>
        /// <param name="codedValueSource">Coded value source.</param>
        public CadUnitCapabilities(ICadUnitInternal parent, ICadCodedValueSource codedValueSource)
            : base(parent)
        {
            _codedValueSource = codedValueSource;
        }

        /// <summary>
        /// Update the model based on given DTOs.
        /// </summary>
        /// <param name="dtos">DTO to update from.</param>
        /// <param name="updateContext">An instance of <see cref="ICadUpdateContext"/> from calling code.</param>
        public void UpdateFromDtos(ICollection<Capability> dtos, ICadUpdateContext updateContext)
        {
            string DtoToKey(Capability dto) => dto.CapabilityKey;

            void UpdateExistingModel(CadUnitCapability model, Capability dto, ICadUpdateContext context) => model.UpdateFromDto(dto, context);

            UpdateFromDtos(dtos, DtoToKey, UpdateExistingModel, (dto, context) => new CadUnitCapability(Unit, _codedValueSource, dto, context), updateContext);
        }
    }
}
