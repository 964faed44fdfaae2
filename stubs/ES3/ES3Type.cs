// Stand-in for Easy Save 3's ES3Type, ES3ObjectType and ES3ArrayType (plain): the serializer classes that ES3UserType_* classes derive from.
using System;
using System.Collections;
using Newtonsoft.Json.Linq;

public abstract class ES3Type
{
    /// <summary>When several ES3Types serve one type, the highest priority is used.</summary>
    public int priority = 0;
    internal readonly Type type;

    protected ES3Type(Type type)
    {
        this.type = type;
        ES3Internal.ES3TypeMgr.Add(type, this);
    }

    public abstract void Write(object obj, ES3Writer writer);
    public abstract object Read<T>(ES3Reader reader);

    /// <summary>True when Write writes the properties of a JSON object (user types); built-in value, array and JSON types write a whole value.</summary>
    internal virtual bool WritesObject => true;
}

public abstract class ES3ObjectType : ES3Type
{
    public ES3ObjectType(Type type) : base(type) { }

    protected abstract void WriteObject(object obj, ES3Writer writer);
    protected abstract void ReadObject<T>(ES3Reader reader, object obj);
    protected abstract object ReadObject<T>(ES3Reader reader);

    public override void Write(object obj, ES3Writer writer) => WriteObject(obj, writer);
    public override object Read<T>(ES3Reader reader) => ReadObject<T>(reader);
}

public class ES3ArrayType : ES3Type
{
    private readonly ES3Type _elementType;

    public ES3ArrayType(Type type, ES3Type elementType) : base(type)
    {
        _elementType = elementType;
    }

    internal override bool WritesObject => false;

    public override void Write(object obj, ES3Writer writer)
    {
        ES3Type elementType = _elementType ?? ES3Internal.ES3TypeMgr.GetOrCreateES3Type(type.GetElementType(), true);
        writer.Json.WriteStartArray();
        foreach (object item in (IEnumerable)obj)
            writer.WriteValue(item, elementType);
        writer.Json.WriteEndArray();
    }

    public override object Read<T>(ES3Reader reader)
    {
        Type elementClr = type.GetElementType();
        ES3Type elementType = _elementType ?? ES3Internal.ES3TypeMgr.GetOrCreateES3Type(elementClr, true);
        var items = (JArray)reader.Token;
        Array array = Array.CreateInstance(elementClr, items.Count);
        for (int i = 0; i < items.Count; i++)
            array.SetValue(new ES3Reader(items[i], reader.Serializer).ReadRoot<object>(elementType), i);
        return array;
    }
}

namespace ES3Internal
{
    /// <summary>For a type with no ES3Type of its own: Newtonsoft.Json writes and reads it by Easy Save's member rules.</summary>
    internal sealed class ES3JsonType : ES3Type
    {
        internal ES3JsonType(Type type) : base(type) { }

        internal override bool WritesObject => false;

        public override void Write(object obj, ES3Writer writer) => writer.Serializer.Serialize(writer.Json, obj, type);

        public override object Read<T>(ES3Reader reader) => reader.Token.ToObject(type, reader.Serializer);
    }
}
