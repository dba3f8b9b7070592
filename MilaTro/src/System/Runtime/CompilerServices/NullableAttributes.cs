namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Event |
        AttributeTargets.Field |
        AttributeTargets.GenericParameter |
        AttributeTargets.Parameter |
        AttributeTargets.Property |
        AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// Wraps a single flag in a one-element array, so the stored form is the same as with the
        /// array constructor.
        /// </summary>
        public NullableAttribute(byte flag)
        {
            this.a = new byte[]
            {
                flag
            };
        }

        /// <summary>
        /// Stores the caller's array as given, so later changes to that array also show up through
        /// the attribute.
        /// </summary>
        public NullableAttribute(byte[] flags)
        {
            this.a = flags;
        }
    }
}

/// <summary>
/// The attributes in the following namespace are required for the
/// use of new Nullable reference types.
/// </summary>
namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Marks compiler-support types as local to this assembly; it declares no members, since it is
    /// applied only as a marker.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
