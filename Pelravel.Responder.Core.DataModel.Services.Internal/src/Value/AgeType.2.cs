/*
 * Age categories, each with a Description attribute holding its short code; Unknown is the zero
 * default.
 */
using System.ComponentModel;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
    public enum AgeType
    {
        [Description("00")]
        Unknown,

        [Description("Numeric")]
        Numeric,

        [Description("NN")]
        Neonatal,

        [Description("NB")]
        NewBorn,

        [Description("BB")]
        Baby
    }
}
