// Stand-in for Easy Save 3's built-in value types ES3Type_int, ES3Type_bool, ES3Type_byte, ES3Type_sbyte and ES3Type_enum (plain), each with its Instance.
using System;
using Newtonsoft.Json.Linq;

public class ES3Type_int : ES3Type
{
    public static ES3Type Instance = new ES3Type_int();
    private ES3Type_int() : base(typeof(int)) { }
    internal override bool WritesObject => false;
    public override void Write(object obj, ES3Writer writer) => writer.Json.WriteValue(Convert.ToInt32(obj));
    public override object Read<T>(ES3Reader reader) => reader.Token.Value<int>();
}

public class ES3Type_bool : ES3Type
{
    public static ES3Type Instance = new ES3Type_bool();
    private ES3Type_bool() : base(typeof(bool)) { }
    internal override bool WritesObject => false;
    public override void Write(object obj, ES3Writer writer) => writer.Json.WriteValue(Convert.ToBoolean(obj));
    public override object Read<T>(ES3Reader reader) => reader.Token.Value<bool>();
}

public class ES3Type_byte : ES3Type
{
    public static ES3Type Instance = new ES3Type_byte();
    private ES3Type_byte() : base(typeof(byte)) { }
    internal override bool WritesObject => false;
    public override void Write(object obj, ES3Writer writer) => writer.Json.WriteValue(Convert.ToByte(obj));
    public override object Read<T>(ES3Reader reader) => reader.Token.Value<byte>();
}

public class ES3Type_sbyte : ES3Type
{
    public static ES3Type Instance = new ES3Type_sbyte();
    private ES3Type_sbyte() : base(typeof(sbyte)) { }
    internal override bool WritesObject => false;
    public override void Write(object obj, ES3Writer writer) => writer.Json.WriteValue(Convert.ToSByte(obj));
    public override object Read<T>(ES3Reader reader) => reader.Token.Value<sbyte>();
}

/// <summary>One serializer for every enum: the value is stored as its number and read back as the enum T.</summary>
public class ES3Type_enum : ES3Type
{
    public static ES3Type Instance = new ES3Type_enum();
    private ES3Type_enum() : base(typeof(Enum)) { }
    internal override bool WritesObject => false;

    public override void Write(object obj, ES3Writer writer) => writer.Json.WriteValue(Convert.ToInt64(obj));

    public override object Read<T>(ES3Reader reader)
    {
        Type enumType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        JToken token = reader.Token;
        if (token.Type == JTokenType.String)
            return Enum.Parse(enumType, token.Value<string>());
        return Enum.ToObject(enumType, token.Value<long>());
    }
}
