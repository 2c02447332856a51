/*
 * Immutable prompt shown during entity selection, with a type, a message and an optional action
 * command. Two prompts are equal when type and message match and they hold the same command
 * instance, so duplicates can be found with ordinary equality.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection;

public class EntityPromptViewModel : BaseViewModel, IEquatable<EntityPromptViewModel>
{
    public EntityPromptViewModel(EntityPromptType promptType, string message, EntityPromptCommandViewModel? command = null)
    {
        Message = message;
        Command = command;
        PromptType = promptType;
    }

    public EntityPromptType PromptType { get; }

    public string Message { get; }

    public EntityPromptCommandViewModel? Command { get; }

    public bool Equals(EntityPromptViewModel? other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return PromptType == other.PromptType && Message == other.Message && ReferenceEquals(Command, other.Command);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // The exact type check means a derived prompt never equals a base one, even with the same
        // fields.
        if (obj.GetType() != this.GetType())
        {
            return false;
        }

        return Equals((EntityPromptViewModel)obj);
    }

    public override int GetHashCode()
    {
        // Uses the same three fields as Equals, so equal prompts hash alike.
        return HashCode.Combine((int)PromptType, Message, Command);
    }

    public override string ToString()
    {
        return Message;
    }
}
