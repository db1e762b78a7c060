// Stand-in for the IntrusiveReflection library: only the attributes that the game's files use.
// KnightsIncSerialization reads them to pick what it saves.
using System;

namespace IntrusiveReflection
{
    /// <summary>Marks a class whose [Serialize] members are saved.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SerializeThisAttribute : Attribute
    {
    }

    /// <summary>Marks a field or property to save.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeAttribute : Attribute
    {
    }

    /// <summary>Marks a property that is not saved.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }
}
