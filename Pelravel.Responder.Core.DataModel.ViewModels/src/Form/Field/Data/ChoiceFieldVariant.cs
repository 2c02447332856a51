/*
 * Choice field variants numbered from one; zero, the default, names none.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;

public enum ChoiceFieldVariant
{
    Single = 1,
    Double = 2,
    Triple = 3,
    Multiple = 4
}
