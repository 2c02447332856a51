namespace Pelravel.Responder.Infrastructure.System.Culture
{
    using global::System;
    using global::System.Collections.Generic;
    using Util.Text;

    /// <summary>
    /// An implementation of IDynamicLabel that returns one of several labels depending on the current culture.
    /// </summary>
    /// <seealso cref="IDynamicLabel" />
    /// <seealso cref="BaseLocalisedData{TData}" />
    public class LocalisedLabel : BaseLocalisedData<string>, IDynamicLabel
    {
        public LocalisedLabel(string defaultLabel, IDictionary<string,string> translations, ICultureService cultureService) : base(defaultLabel, translations, cultureService)
        {
        }

        protected override bool IsEqual(string oldData, string newData)
        {
            return string.Equals(oldData, newData, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
