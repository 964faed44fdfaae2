// Stand-in for Easy Save 3's ES3PropertiesAttribute (plain): names the members an ES3UserType_* class saves.
using System;

[AttributeUsage(AttributeTargets.Class)]
public class ES3PropertiesAttribute : Attribute
{
    internal readonly string[] members;

    public ES3PropertiesAttribute(params string[] members)
    {
        this.members = members;
    }
}
