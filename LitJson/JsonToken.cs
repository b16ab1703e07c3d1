/*
 * Names the token kinds a JSON reader reports, from structure markers to scalars and null.
 */
namespace LitJson
{
    public enum JsonToken {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,

        ArrayStart,
        ArrayEnd,

        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }
}
