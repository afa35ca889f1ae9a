/*
 * Declares a sealed attribute that can mark classes, members, enums, delegates, events and
 * interfaces; it holds only two boolean flags, with compiler warnings switched off for the whole
 * file.
 */
#pragma warning disable
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Refit;

namespace TallerRaldevoApp.RefitInternalGenerated
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    sealed class PreserveAttribute : global::System.Attribute
    {
        /// <summary>
        /// As plain fields, both flags stay false unless an attribute usage sets them by name.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
#pragma warning restore
