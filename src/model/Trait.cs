using System.Runtime.Serialization;
using IntrusiveReflection;
using UnityEngine;

namespace model
{
    /// <summary>A knight's or a quest's trait: a name such as "STR" and its colour.</summary>
    [DataContract]
    [SerializeThis]
    public class Trait : ITrait
    {
        public Trait(string name, Color color)
        {
            Name = name;
            TraitColor = color;
        }

        Trait() // Deserialization-only constructor
        {
        }

        [DataMember(Name = "Name"), Serialize]
        public string Name { get; set; }

        [DataMember(Name = "Color"), Serialize]
        public Color TraitColor { get; set; }
    }
}
