/*
 * Attaches a command to a group of display fields, so the group carries an action along with its
 * optional title and fields.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using System.Collections.Generic;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Cad.Fields;

public class ActionDisplayFieldCollection : DisplayFieldCollection
{
    /// <summary>
    /// Title-less form: chains to the full constructor with a null title.
    /// </summary>
    public ActionDisplayFieldCollection(IEnumerable<DisplayFieldViewModel> fields, ICommand command) 
        : this(null, fields, command)
    {
    }

    public ActionDisplayFieldCollection(string title, IEnumerable<DisplayFieldViewModel> fields, ICommand command) 
        : base(title, fields)
    {
        Command = command;
    }

    public ICommand Command { get; }
}
