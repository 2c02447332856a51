/*
 * Picks a pool type name. Activate turns each condition spec into a predicate over the root node,
 * activates it and stores it with its pool name. Value then returns the pool name of the first
 * condition that is currently true, in spec order, and falls back to the default name otherwise.
 * Deactivate and Dispose switch the stored predicates off.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource
{
   public class SerialNumberValueSource : BaseValueSource, ISerialNumberSource
   {
      private readonly ICollection<PoolConditionSpec>? _specConditions;
      private readonly string _defaultPoolTypeName;

      private readonly IPredicateFactory _predicateFactory;

      private readonly ICollection<PoolCondition> _poolConditions = new List<PoolCondition>();


      /// <summary>
      /// With no factory and no specs, Activate creates nothing and Value is always the default
      /// name.
      /// </summary>
      public SerialNumberValueSource(string defaultPoolTypeName) :
         this(defaultPoolTypeName, null, null)
      {
      }

      public SerialNumberValueSource(string defaultPoolTypeName, IPredicateFactory? predicateFactory, ICollection<PoolConditionSpec>? conditions) : base(DataType.String)
      {
         // A null spec list becomes an empty one, so Activate's loop simply does not run.
         _specConditions = conditions ?? new List<PoolConditionSpec>();

         _defaultPoolTypeName = defaultPoolTypeName;

         _predicateFactory = predicateFactory;
      }

      public void Activate(IInternalRootNode node, IFormUpdateContext context)
      {
         foreach (var spec in _specConditions)
         {
            var condition = _predicateFactory.CreatePredicate(spec.Condition, node);
            condition.Activate();

            _poolConditions.Add(new PoolCondition { Condition = condition, PoolTypeName = spec.PoolTypeName });
         }
      }

      public void Deactivate()
      {
         _poolConditions?.ForEach(x => x.Condition.Deactivate());
      }

      public string? ToFormattedString(string? responderFormat)
      {
         return Value;
      }

      public string? Value
      {
         // Before Activate the list is empty, so this returns the default name.
         get { return _poolConditions.FirstOrDefault(x => x.Condition.Value)?.PoolTypeName ?? _defaultPoolTypeName; }
      }

      public void Dispose()
      {
         Deactivate();
      }
   }

   /// <summary>
   /// Pairs a live condition with the pool name chosen when that condition holds.
   /// </summary>
   public class PoolCondition
   {
      public ICondition Condition { get; init; } = null!;
      public string PoolTypeName { get; init; } = null!;
   }
}
