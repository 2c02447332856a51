/*
 * Exposes a field's sealed state as a nullable boolean value source, printed with the boolean
 * literal formatter. It listens to the field's sealed-changed event instead of its value-changed
 * event.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource
{
   public class IsSealedValueSource : BaseWrappingValueSource<bool?, ISealableInternalField>
   {
      public IsSealedValueSource(ISealableInternalField field) : base(
         field,
         DataType.Boolean,
         LiteralFormatter.PrintBoolean)
      {
      }

      protected override void Hook(ISealableInternalField valueSource)
      {
         valueSource.InternalIsSealedChanged += FireChange;
      }

      protected override void Unhook(ISealableInternalField valueSource)
      {
         valueSource.InternalIsSealedChanged -= FireChange;
      }

      /// <summary>
      /// This is read live from the field on each access.
      /// </summary>
      public override bool? Value => ChildSource.IsSealed;
   }
}
