/*
 * Attribute for marking methods as native callbacks; the constructor does not store its type.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {}
}
