/*
 * Marks a method that raises PropertyChanged for the property named by its caller; a pure
 * annotation that changes nothing at run time.
 */
using System;

namespace Isolink.Properties
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
