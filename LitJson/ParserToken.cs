/*
 * Numbers lexer tokens, grammar rules and end markers upward from Char.MaxValue + 1, so no value
 * here equals any char value.
 */
using System;

namespace LitJson
{
    internal enum ParserToken
    {
        // Lexer tokens (see section A.1.1. of the manual)
        None         = System.Char.MaxValue + 1,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,

        // Parser rules
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,

        // End of input
        End,

        // The empty rule
        Epsilon
    }
}
