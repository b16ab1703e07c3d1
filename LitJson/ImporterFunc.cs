/*
 * Delegates that convert one value into another, one typed and one untyped.
 */
using System;

namespace LitJson
{
    public delegate TValue ImporterFunc<TJson,TValue>(TJson input);
    internal delegate Object ImporterFunc(Object input);
}
