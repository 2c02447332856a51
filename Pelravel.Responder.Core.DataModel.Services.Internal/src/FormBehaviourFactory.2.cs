/*
 * Builds the behaviours attached to a form from its spec. The first is a validation behaviour
 * built from the spec's validation conditions. The second is an optional serial number source
 * chosen by the kind of pool the spec declares. The culture service and predicate factory injected
 * here are passed on to the objects built.
 */
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form
{
  public class FormBehaviourFactory : IFormBehaviourFactory
  {
    private readonly ICultureService _cultureService;
    private readonly IPredicateFactory _predicateFactory;

    public FormBehaviourFactory(ICultureService cultureService, IPredicateFactory predicateFactory)
    {
      _cultureService   = cultureService;
      _predicateFactory = predicateFactory;
    }

    /// <summary>
    /// SerialNumberSource may be null, so consumers must handle a form without one.
    /// </summary>
    public IFormBehaviours CreateBehaviours(FormSpec formSpec) => new FormBehaviours
                                                                  {
                                                                    ValidationBehaviour = CreateValidationBehaviours(formSpec),
                                                                    SerialNumberSource  = CreateSerialNumberSource(formSpec),
                                                                  };

    private FormValidationBehaviour CreateValidationBehaviours(FormSpec formSpec)
    {
      // Turns the spec's validation section into pairs of a condition and the issue to raise,
      // using the culture service.
      var validationConditions = formSpec.Validation.CreateValidationConditions(_cultureService);
      return CreateValidationBehaviour(validationConditions);
    }

    private FormValidationBehaviour
      CreateValidationBehaviour(ICollection<(IConditionSpec Condition, IIssue Issue)> conditions)
    {
      return new FormValidationBehaviour(_cultureService, _predicateFactory, conditions);
    }

    /// <summary>
    /// Returns null both when the spec has no serial number and when its pool is neither kind
    /// handled below.
    /// </summary>
    private ISerialNumberSource? CreateSerialNumberSource(FormSpec formSpec)
    {
      if (formSpec.SerialNumber == null)
      {
        return null;
      }

      return formSpec.SerialNumber.Pool switch
             {
               ChoosePool pool => new SerialNumberValueSource(pool.DefaultPoolTypeName, _predicateFactory, pool.ConditionalPoolTypes),
               StaticPool pool => new SerialNumberValueSource(pool.PoolTypeName),
               _               => null
             };
    }
  }
}
