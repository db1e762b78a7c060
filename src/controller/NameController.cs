using UnityEngine;

namespace controller
{
    /// <summary>
    /// Names like "Sir Lancelot, the Brave": Knight.FirstName reads the first name back from
    /// between "Sir " and the comma.
    /// </summary>
    public class NameController : INameGenerator
    {
        private static readonly string[] FIRST_NAMES = {
            "Lancelot", "Arthur", "Merlin", "Mortred", "Gallahad", "Percival", "Gawain", "Tristan",
            "Bedivere", "Kay", "Lamorak", "Bors", "Gareth", "Ywain", "Dagonet"
        };

        private static readonly string[] EPITHETS = {
            "Brave", "Bold", "Wise", "Swift", "Strong", "Pure", "Loyal", "Fearless", "Clumsy", "Hungry"
        };

        public string CreateNewName()
        {
            return "Sir " + FIRST_NAMES[Random.Range(0, FIRST_NAMES.Length)] + ", the " + EPITHETS[Random.Range(0, EPITHETS.Length)];
        }
    }
}
