/*
 * Declares an internal marker attribute with no behavior of its own; it holds two public flags and
 * may be placed once on a class, struct, enum, interface, delegate, constructor, method, property,
 * field, event or parameter, with compiler warnings turned off around the declaration.
 */
#pragma warning disable
namespace TallerRaldevoApp.Droid.RefitInternalGenerated
{
    /// <summary>
    /// Code coverage tools skip this type, and AllowMultiple=false makes a second use on the same
    /// element a compile error.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Parameter | global::System.AttributeTargets.Delegate, AllowMultiple=false)]
    sealed class PreserveAttribute : global::System.Attribute
    {
        //
        // Summary:
        //     Whether to preserve all members.
        public bool AllMembers;
        //
        // Summary:
        //     Whether to preserve the conditional.
        public bool Conditional;
    }
}
#pragma warning restore
