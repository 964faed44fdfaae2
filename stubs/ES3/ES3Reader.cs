// Stand-in for Easy Save 3's ES3Reader (plain): reads the properties of a saved JSON value through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ES3Internal;

public class ES3Reader
{
    internal readonly JToken Token;
    internal readonly JsonSerializer Serializer;
    private List<JProperty> _properties;
    private int _next;
    private JToken _current;

    internal ES3Reader(JToken token, JsonSerializer serializer)
    {
        Token = token;
        Serializer = serializer;
    }

    /// <summary>The names of the saved object's properties in order; each step makes that property the one Read reads.</summary>
    public IEnumerable<string> Properties
    {
        get
        {
            foreach (JProperty property in PropertyList().ToList())
            {
                _current = property.Value;
                yield return property.Name;
            }
        }
    }

    /// <summary>The next property's name, making it the one Read reads; null after the last.</summary>
    public string ReadPropertyName()
    {
        List<JProperty> list = PropertyList();
        if (_next >= list.Count)
        {
            _current = null;
            return null;
        }
        JProperty property = list[_next++];
        _current = property.Value;
        return property.Name;
    }

    public T Read<T>() => ReadCurrent<T>(ES3TypeMgr.GetOrCreateES3Type(typeof(T), true));

    public T Read<T>(ES3Type type) => ReadCurrent<T>(type);

    /// <summary>Passes over the current property's value without reading it.</summary>
    public void Skip()
    {
        _current = null;
    }

    /// <summary>Sets a field (private or not) of objectContainingField by name and returns that object (the boxed copy, for a struct).</summary>
    public object SetPrivateField(string name, object value, object objectContainingField)
    {
        ES3Reflection.GetField(objectContainingField.GetType(), name).SetValue(objectContainingField, value);
        return objectContainingField;
    }

    internal T ReadRoot<T>(ES3Type type)
    {
        if (Token == null || Token.Type == JTokenType.Null)
            return default;
        if (type == null)
            return Token.ToObject<T>(Serializer);
        return (T)type.Read<T>(this);
    }

    private T ReadCurrent<T>(ES3Type type)
    {
        if (_current == null)
            throw new InvalidOperationException("There is no property to read: Read must follow a property name.");
        JToken token = _current;
        _current = null;
        return new ES3Reader(token, Serializer).ReadRoot<T>(type);
    }

    private List<JProperty> PropertyList()
    {
        if (_properties == null)
        {
            if (!(Token is JObject obj))
                throw new FormatException($"Expected a saved object but found {Token?.Type.ToString() ?? "nothing"}.");
            _properties = obj.Properties().ToList();
        }
        return _properties;
    }
}
