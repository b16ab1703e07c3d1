/*
 * Stores named, typed preference values in a binary file and keeps them in memory as two parallel
 * lists, where names[i] labels values[i]. The constructor loads the file if it exists. Setters and
 * getters edit the lists and set a changed flag, and Save writes the whole set only when that flag
 * is set. A getter for a missing name inserts the given default, so it is persisted on the next
 * Save. The file holds the four characters PR01 and an entry count, then every name with a length
 * byte before it, then every value as a type byte and its payload.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;

public class Preference {
    private string path = string.Empty;
    /// <summary>
    /// Set by any edit and by Clear, and cleared after a successful load or save; Save does nothing
    /// while it is false.
    /// </summary>
    private bool changed;

    private List<string> names = new List<string>();

    private List<Value> values = new List<Value>();
    private bool isValid;
    /// <summary>
    /// A type tag plus the boxed value; the tag decides how the value is written and read back, so
    /// the setters always update both together.
    /// </summary>
    private class Value {
        public enum Type {
Str,
Byte,
Short,
Int,
Long,
Float,
Double,
Bool
}

        public Type type;
        public object value;
        
        public Value() {}
        public Value(BinaryReader r) {
            Read(r);
        }
        public Value(string val) {
            value = val;
            type = Type.Str;
        }
        public Value(byte val) {
            value = val;
            type = Type.Byte;
        }
        public Value(short val) {
            value = val;
            type = Type.Short;
        }
        public Value(int val) {
            value = val;
            type = Type.Int;
        }
        public Value(long val) {
            value = val;
            type = Type.Long;
        }
        public Value(float val) {
            value = val;
            type = Type.Float;
        }
        public Value(double val) {
            value = val;
            type = Type.Double;
        }
        public Value(bool val) {
            value = val;
            type = Type.Bool;
        }
        
        public void Set(string val) {
            this.value = val;
            type = Type.Str;
        }
        public void Set(byte val) {
            this.value = val;
            type = Type.Byte;
        }
        public void Set(short val) {
            this.value = val;
            type = Type.Short;
        }
        public void Set(int val) {
            this.value = val;
            type = Type.Int;
        }
        public void Set(long val) {
            this.value = val;
            type = Type.Long;
        }
        public void Set(float val) {
            this.value = val;
            type = Type.Float;
        }
        public void Set(double val) {
            this.value = val;
            type = Type.Double;
        }
        public void Set(bool val) {
            this.value = val;
            type = Type.Bool;
        }
        
        public void Write(BinaryWriter w) {
            w.Write((byte)type);
            switch (type) {
case Type.Str:
    w.Write((string)value);
    break;
case Type.Byte:
    w.Write((byte)value);
    break;
case Type.Short:
    w.Write((short)value);
    break;
case Type.Int:
    w.Write((int)value);
    break;
case Type.Long:
    w.Write((long)value);
    break;
case Type.Float:
    w.Write((float)value);
    break;
case Type.Double:
    w.Write((double)value);
    break;
case Type.Bool:
    // Bool is stored as one byte, 1 for true and 0 for false; Read treats any non-zero byte as
    // true.
    w.Write(((bool)value) ? (byte)1 : (byte)0);
    break;
}
        }
        public void Read(BinaryReader r) {
            // A type byte outside the enum matches no case, leaving value as it was (null for a
            // new Value) and reading no payload.
            type = (Type)r.ReadByte();
switch (type) {
case Type.Str:
    value = r.ReadString();
    break;
case Type.Byte:
    value = r.ReadByte();
    break;
case Type.Short:
    value = r.ReadInt16();
    break;
case Type.Int:
    value = r.ReadInt32();
    break;
case Type.Long:
    value = r.ReadInt64();
    break;
case Type.Float:
    value = r.ReadSingle();
    break;
case Type.Double:
    value = r.ReadDouble();
    break;
case Type.Bool:
    value = r.ReadByte() == 0 ? false : true;
    break;
}
        }
    }
    /// <summary>
    /// Loading happens at construction, so a missing file gives an empty set and an unreadable one
    /// throws from here.
    /// </summary>
    public Preference(string path_) {
        this.path = path_;
        Load();
    }
    
    public int Count { get { return names.Count; } }
    /// <summary>
    /// True only after a file with the PR01 header has loaded; callers may also set it.
    /// </summary>
    public bool IsValid { get { return isValid; } set { isValid = value; } }
    
    public bool Exists { get { return File.Exists(path); } }
    
    
    private void Load() {
        // With no file the lists stay empty and changed and isValid stay false, so nothing is
        // saved until an entry is set or a getter adds a default.
        if (!Exists) return;
        // Clear marks the set as changed, and only a recognised header resets that; a file without
        // PR01 leaves an empty, changed set that the next Save overwrites, and IsValid is not set.
        Clear();
        BinaryReader r = new BinaryReader(File.Open(path, FileMode.Open));
        try {
        // ReadChars decodes with the reader's default UTF-8 encoding, matching the char arrays
        // that Save writes.
        string format = new string(r.ReadChars(4));
        
if (format.Equals("PR01")) {
    int count = r.ReadInt32();
    for (int i = 0; i < count; i++) {
        // The name length is a character count held in one byte, which limits names to 255
        // characters.
        byte len = r.ReadByte();
        names.Add(new string(r.ReadChars(len)));
    }
    
    for (int i = 0; i < count; i++) {
        values.Add(new Value(r));
    }
    
    isValid = true;
    changed = false;
}
        } finally {
        // The reader is closed even when a read fails; the exception still reaches the
        // constructor's caller.
        r.Close();
        }
    }
    
    public void Save() {
        if (!changed) return;
        // FileMode.Create replaces any existing file, so each save rewrites every entry.
        BinaryWriter w = new BinaryWriter(File.Open(path, FileMode.Create));
        try {
        w.Write("PR01".ToCharArray());
        w.Write(Count);
        
        for (int i = 0; i < Count; i++) {
            w.Write((byte)names[i].Length);
            w.Write(names[i].ToCharArray());
        }
        for (int i = 0; i < Count; i++) {
            values[i].Write(w);
        }
        
        } finally {
        w.Close();
        }
        // Reset only after the writer closes without an exception, so a failed save is tried again
        // on the next call.
        changed = false;
    }
    
    public void Clear() {
        names.Clear();
        
values.Clear();
        changed = true;
    }
    
    public bool Contains (string n) {
        return names.Contains(n);
    }
    private int IndexOf(string n) {
        return names.IndexOf(n);
    }
    
    
    
#region SetFoo

    /// <summary>
    /// An existing name is updated in place and keeps its index, and a change is recorded only when
    /// the type or value differs; e.g. setting "vol" to the same string twice marks the set changed
    /// once. New names are added to both lists together so the indexes stay aligned. The other
    /// setters follow the same pattern.
    /// </summary>
    public void SetString(string n, string val) {
        int i = IndexOf(n);
        if (i > -1) {
if (values[i].type != Value.Type.Str || !string.Equals((string)values[i].value, val))
{
    values[i].Set(val);
    changed = true;
}

        }
        else {
            names.Add(n);
            
values.Add(new Value(val));

changed = true;
        }
    }

    public void SetByte(string n, byte val) {
        int i = IndexOf(n);
        if (i > -1) {
            if (values[i].type != Value.Type.Byte || !((byte)values[i].value).Equals(val))
{
    values[i].Set(val);
    changed = true;
}

        }
        else {
            names.Add(n);
            
values.Add(new Value(val));

changed = true;
        }
    }
    public void SetShort(string n, short val) {
        int i = IndexOf(n);
        if (i > -1) {
            if (values[i].type != Value.Type.Short || !((short)values[i].value).Equals(val))
{
    values[i].Set(val);
    changed = true;
}

        }
        else {
            names.Add(n);
            
values.Add(new Value(val));

changed = true;
        }
    }
    public void SetInt(string n, int val) {
        int i = IndexOf(n);
        if (i > -1) {
            if (values[i].type != Value.Type.Int || !((int)values[i].value).Equals(val))
{
    values[i].Set(val);
    changed = true;
}

        }
        else {
            names.Add(n);
            
values.Add(new Value(val));

changed = true;
        }
    }
    public void SetLong(string n, long val) {
        int i = IndexOf(n);
        if (i > -1) {
            if (values[i].type != Value.Type.Long || !((long)values[i].value).Equals(val))
{
    values[i].Set(val);
    changed = true;
}

        }
        else {
            names.Add(n);
            
values.Add(new Value(val));

changed = true;
        }
    }
    public void SetFloat(string n, float val) {
        int i = IndexOf(n);
        if (i > -1) {
            // float.Equals treats NaN as equal to NaN, so storing NaN again does not mark a
            // change.
            if (values[i].type != Value.Type.Float || !((float)values[i].value).Equals(val))
{
    values[i].Set(val);
    changed = true;
}

        }
        else {
            names.Add(n);
            
values.Add(new Value(val));

changed = true;
        }
    }
    public void SetDouble(string n, double val) {
        int i = IndexOf(n);
        if (i > -1) {
            if (values[i].type != Value.Type.Double || !((double)values[i].value).Equals(val))
{
    values[i].Set(val);
    changed = true;
}

        }
        else {
            names.Add(n);
            
values.Add(new Value(val));

changed = true;
        }
    }
    public void SetBool(string n, bool val) {
        int i = IndexOf(n);
        if (i > -1) {
            if (values[i].type != Value.Type.Bool || !((bool)values[i].value).Equals(val))
{
    values[i].Set(val);
    changed = true;
}

        }
        else {
            names.Add(n);
            
values.Add(new Value(val));

changed = true;
        }
    }
#endregion

#region GetFoo
    /// <summary>
    /// A stored entry is unboxed to the requested type, so reading a name stored with another type,
    /// such as GetInt on a Short entry, throws InvalidCastException. A missing name gets def added
    /// and marked changed, so the default is written on the next Save. The other getters behave the
    /// same way.
    /// </summary>
    public string GetString(string n, string def) {
        int i = IndexOf(n);
        if (i > -1) {
return (string)values[i].value;

        }
        else {
            names.Add(n);
            
values.Add(new Value(def));

changed = true;
            return def;
        }
    }
    public byte GetByte(string n, byte def) {
        int i = IndexOf(n);
        if (i > -1) {
return (byte)values[i].value;

        }
        else {
            names.Add(n);
            
values.Add(new Value(def));

changed = true;
            return def;
        }
    }
    public short GetShort(string n, short def) {
        int i = IndexOf(n);
        if (i > -1) {
return (short)values[i].value;

        }
        else {
            names.Add(n);
            
values.Add(new Value(def));

changed = true;
            return def;
        }
    }
    public int GetInt(string n, int def) {
        int i = IndexOf(n);
        if (i > -1) {
return (int)values[i].value;

        }
        else {
            names.Add(n);
            
values.Add(new Value(def));

changed = true;
            return def;
        }
    }
    public long GetLong(string n, long def) {
        int i = IndexOf(n);
        if (i > -1) {
return (long)values[i].value;

        }
        else {
            names.Add(n);
            
values.Add(new Value(def));

changed = true;
            return def;
        }
    }
    public float GetFloat(string n, float def) {
        int i = IndexOf(n);
        if (i > -1) {
return (float)values[i].value;

        }
        else {
            names.Add(n);
            
values.Add(new Value(def));

changed = true;
            return def;
        }
    }
    public double GetDouble(string n, double def) {
        int i = IndexOf(n);
        if (i > -1) {
return (double)values[i].value;

        }
        else {
            names.Add(n);
            
values.Add(new Value(def));

changed = true;
            return def;
        }
    }
    public bool GetBool(string n, bool def) {
        int i = IndexOf(n);
        if (i > -1) {
return (bool)values[i].value;

        }
        else {
            names.Add(n);
            
values.Add(new Value(def));

changed = true;
            return def;
        }
    }
    #endregion
}
