/*
 * Immutable pair of a print item's name and type, set once through the constructor and never
 * changed afterwards.
 */
using System;

namespace Pelravel.Responder.Core.Configuration.Models.Agency
{
    public class PrintItem
    {
        public string Name { get; }
        public PrintItemType Type { get; }

        public PrintItem(string name, PrintItemType type)
        {
            Name = name;
            Type = type;
        }
    }
}
