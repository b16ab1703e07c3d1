/*
 * Names the kinds of JSON value, plus None.
 */
namespace LitJson
{
    public enum JsonType {
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
