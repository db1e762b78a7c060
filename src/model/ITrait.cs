/*
 * Trait contract with a settable name and Unity colour.
 */
using UnityEngine;

namespace model
{
    public interface ITrait {
        string Name { get; set; }
        Color TraitColor { get; set; }
    }
}
