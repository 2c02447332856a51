/*
 * Base for value sources whose value comes from a child source. It subscribes to the child when
 * constructed, so its own change event fires whenever the child's does. It formats the current
 * Value through the given formatter and unsubscribes when disposed.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource
{
   public abstract class BaseWrappingValueSource<TValue, TChildSource> :
      BaseValueSource,
      IValueSource<TValue> where TChildSource : IValueSource
   {
      private readonly TChildSource _childSource;

      private readonly PrintValueFormatter<TValue> _formatter;

      protected BaseWrappingValueSource(
         TChildSource childSource,
         DataType dataType,
         PrintValueFormatter<TValue> formatter) : base(dataType)
      {
         _childSource = childSource;

         _formatter = formatter;

         // Hook is virtual and runs from the base constructor, before the derived constructor
         // body, so an override may rely only on its argument.
         Hook(childSource);
      }


      protected TChildSource ChildSource => _childSource;


      public abstract TValue Value { get;}

      protected virtual void Hook(TChildSource valueSource)
      {
         valueSource.InternalValueChanged += FireChange;
      }

      protected virtual void Unhook(TChildSource valueSource)
      {
         valueSource.InternalValueChanged -= FireChange;
      }

      public virtual string? ToFormattedString(string? responderFormat)
      {
         return _formatter(Value, responderFormat);
      }

      /// <summary>
      /// Subclasses that override Hook must override Unhook to match, or Dispose will detach the
      /// wrong event.
      /// </summary>
      public void Dispose()
      {
         Unhook(_childSource);
      }
   }
}
