public class Id
{
    public enum Type
    {
        NONE = 0,
        FACEBOOK = 3,
        GAMECENTER = 4
    }

    public Type type;
    public string id;

    // Default Type: NONE with a null id ...
    public Id()
    {
        type = Type.NONE;
        id = null;
    }

    public Id(Type type_, string id_)
    {
        type = type_;
        id = id_;
    }

    // Constructs an id with private messages as sent by the server ...
    public Id(OutputStream r)
    {
        type = (Type)r.ReadByte();

        if (type != Type.NONE) // Exists ...
        {
            int length = r.ReadByte();
            id = r.ReadString(length);
        }
        else
        {
            id = null;
        }
    }

    public Id(OutputStream r, Type type_)
    {
        type = type_;
        int length = r.ReadByte();
        if (length > 0)
        {
            id = r.ReadString(length);
        }
        else
        {
            id = null;
        }
    }

    // Returns the string result or an empty string if not initialized.
    public string getId()
    {
        return id != null ? id : string.Empty;
    }

    // Sets the id to the given string if the given string is valid.
    public void setId(string id_)
    {
        if (!id_.Equals(string.Empty))
        {
            id = id_;
        }
    }

    // Returns the length of the id
    public byte getLength()
    {
        return (id != null ? (byte)id.Length : (byte)0);
    }

    public void write(InputStream w, bool writeType = false)
    {
        if (writeType)
        {
            w.Write((byte)type);
            if (type == Type.NONE)
            {
                return;
            }
        }

        byte length = getLength();
        w.Write(length);
        if (length > 0)
        {
            w.Write(id, InputStream.StringWriteType.Raw);
        }
    }

    public static bool Equals(Id id1, Id id2)
    {
        return ((id1 == null && id2 == null) ||
            (id1 != null &&
             id2 != null &&
             id1.type == id2.type &&
             id1.id == id2.id));
    }
}
