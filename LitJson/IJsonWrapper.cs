/*
 * Defines a JSON value wrapper that also acts as a list and an ordered dictionary, so one object
 * can hold an array, an object or a scalar. It declares type checks, typed getters and setters,
 * and output to a string or to a JsonWriter.
 */
using System.Collections;
using System.Collections.Specialized;

namespace LitJson
{
    public interface IJsonWrapper : IList, IOrderedDictionary {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean ();
        double GetDouble ();
        int GetInt ();
        JsonType GetJsonType ();
        long GetLong ();
        string GetString ();

        void SetBoolean (bool val);
        void SetDouble (double val);
        void SetInt (int val);
        void SetJsonType (JsonType type);
        void SetLong (long val);
        void SetString (string val);

        string ToJson ();
        void ToJson (JsonWriter writer);
    }
}
