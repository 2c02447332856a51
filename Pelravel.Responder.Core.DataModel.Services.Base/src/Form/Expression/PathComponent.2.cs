/*
 * Models one step of a form path expression: root, parent, current, or a named field. Components
 * compare by value, by kind plus field name, so they work as dictionary keys and in comparisons.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression 
{
    public class PathComponent
    {
        /// <summary>
        /// The three kinds that take no name share one instance each. Field components are created
        /// per name through ForField.
        /// </summary>
        public static readonly PathComponent Root = new PathComponent(ComponentType.Root);
        public static readonly PathComponent Parent = new PathComponent(ComponentType.Parent);
        public static readonly PathComponent Current = new PathComponent(ComponentType.Current);

        public static PathComponent ForField(string fieldName)
        {
            return new PathComponent(ComponentType.Field, fieldName);
        }
        
        private PathComponent(ComponentType type, string fieldName)
        {
            Type = type;
            FieldName = fieldName;
        }

        /// <summary>
        /// FieldName stays null for the nameless kinds.
        /// </summary>
        private PathComponent(ComponentType type)
        {
            Type = type;
        }

        public ComponentType Type { get; }
        public string? FieldName { get; }
        
        // IMPLEMENTATION FOR EQUALITY MEMBERS
        
        protected bool Equals(PathComponent other)
        {
            // Two separate ForField("x") instances are equal because only the kind and the name
            // are compared.
            return Type == other.Type && FieldName == other.FieldName;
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

            // Requires the exact same runtime type, so an instance of a subclass never equals a
            // base instance.
            if (obj.GetType() != GetType()) 
            {
                return false;
            }

            return Equals((PathComponent)obj);
        }

        public override int GetHashCode()
        {
            unchecked 
            {
                // Field is enum value 3, so ForField("x") hashes to 1191 XOR the hash of "x". Root
                // is 0 with a null name, so it hashes to 0.
                return ((int)Type * 397) ^ (FieldName != null ? FieldName.GetHashCode() : 0);
            }
        }

        public enum ComponentType
        {
            Root,
            Parent,
            Current,
            Field
        }
    }
}
