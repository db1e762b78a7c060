/*
 * Builds three traits, each with a code and a colour, and hands out either a named one or a random
 * pick among them.
 */
using model;
using UnityEngine;

namespace controller
{
    /// <summary>The three traits. Their names are the codes Knight's view model knows.</summary>
    public class TraitController
    {
        /// <summary>
        /// Each instance makes its own three traits; KnightsParty and QuestManager each build one.
        /// </summary>
        private Trait m_str = new Trait("STR", new Color(0.8f, 0.1f, 0.1f));
        private Trait m_dex = new Trait("DEX", new Color(0.1f, 0.6f, 0.1f));
        private Trait m_int = new Trait("INT", new Color(0.1f, 0.3f, 0.8f));

        public Trait Str { get { return m_str; } }

        public Trait Dex { get { return m_dex; } }

        public Trait Int { get { return m_int; } }

        public Trait Random(IRandom rnd)
        {
            Trait[] traits = { m_str, m_dex, m_int };
            return traits[rnd.Range(0, traits.Length)];
        }
    }
}
