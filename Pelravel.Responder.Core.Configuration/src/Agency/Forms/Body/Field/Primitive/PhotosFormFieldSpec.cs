/*
 * A photos field spec whose only content is the PhotosFormField kind handed to the simple
 * primitive base.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive {
  public class PhotosFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, IPhotosFieldSpec {
    public PhotosFormFieldSpec() : base(FormFieldKind.PhotosFormField) { }
  }
}
