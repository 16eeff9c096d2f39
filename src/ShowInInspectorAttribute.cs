/*
 * Declares a data-free marker attribute, usable once per field or property.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class ShowInInspectorAttribute : Attribute
{
}
