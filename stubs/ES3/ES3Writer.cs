// Stand-in for Easy Save 3's ES3Writer (plain): writes the properties of a value as JSON through Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using ES3Internal;

public class ES3Writer
{
    internal readonly JsonWriter Json;
    internal readonly JsonSerializer Serializer;

    internal ES3Writer(JsonWriter json, JsonSerializer serializer)
    {
        Json = json;
        Serializer = serializer;
    }

    /// <summary>Writes one property; a null type falls back to the ES3Type Easy Save finds or makes for the value's type.</summary>
    public void WriteProperty(string name, object value, ES3Type type)
    {
        Json.WritePropertyName(name);
        WriteValue(value, type);
    }

    /// <summary>Writes a field (private or not) of objectContainingField, found by name, as a property of that name.</summary>
    public void WritePrivateField(string name, object objectContainingField)
    {
        var field = ES3Reflection.GetField(objectContainingField.GetType(), name);
        WriteProperty(name, field.GetValue(objectContainingField), ES3TypeMgr.GetOrCreateES3Type(field.FieldType, true));
    }

    internal void WriteValue(object value, ES3Type type)
    {
        if (value == null)
        {
            Json.WriteNull();
            return;
        }
        type ??= ES3TypeMgr.GetOrCreateES3Type(value.GetType(), true);
        if (type.WritesObject)
        {
            Json.WriteStartObject();
            type.Write(value, this);
            Json.WriteEndObject();
        }
        else
        {
            type.Write(value, this);
        }
    }
}
