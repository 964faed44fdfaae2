// Stand-in for NGUI's DoNotObfuscateNGUI attribute (plain, for running the game's scripts without the engine).
using System;

/// <summary>Marks a type that an obfuscator must leave by name; it changes nothing here.</summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
public sealed class DoNotObfuscateNGUI : Attribute
{
}
