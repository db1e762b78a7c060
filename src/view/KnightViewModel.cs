/*
 * View model for one knight slot. Fixed text and sprite keys come from a GenericViewModel, which
 * is merged with the knight's own model when a knight is given. A null knight yields empty name
 * texts and VOID sprites. Enumerating it yields itself once, so it can stand where a sequence of
 * view models is expected.
 */
using System.Collections;
using System.Collections.Generic;
using model;

namespace view
{
    public class KnightViewModel : IEnumerable, IEnumerable<IViewModel>, IViewModel
    {
        public KnightViewModel(IKnight kina)
        {
            if (kina == null)
            {
                m_generic.AddText("kinaName", string.Empty);
                m_generic.AddText("kinaFirstName", string.Empty);
                m_generic.AddElement("kinaHeadSprite", new SpriteViewElement("VOID"));
                m_generic.AddElement("kinaFullSprite", new SpriteViewElement("VOID"));
                m_generic.AddElement("kinaHelmetSprite", new SpriteViewElement("VOID"));
                m_generic.AddElement("kinaShoulderSprite", new SpriteViewElement("VOID"));
                m_generic.AddElement("kinaBodySprite", new SpriteViewElement("VOID"));
                m_merged = m_generic;
            }
            else
            {
                m_knight = kina;
                // m_knight is set only on this branch.
                m_merged = kina.Merge(m_generic);
            }
            
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;
        }

        public bool GetElement(string key, out IViewElement element)
        {
            return m_merged.GetElement(key, out element);

        }

        public bool SelectedForQuest
        {
            get { return m_inQuest;}
            // Setting false needs a non-null knight, since that branch reads m_knight.Trait and
            // Helmet.
            set
            {
                m_inQuest = value;

                // A selected knight shows VOID full, helmet, shoulder and body sprites, and the
                // head sprite is left alone. Clearing the flag rebuilds the names, e.g. a trait
                // named X gives KinaX, BodyX and shoulderX.
                if (m_inQuest)
                {
                    m_generic.AddElement("kinaFullSprite", new SpriteViewElement("VOID"));
                    m_generic.AddElement("kinaHelmetSprite", new SpriteViewElement("VOID"));
                    m_generic.AddElement("kinaShoulderSprite", new SpriteViewElement("VOID"));
                    m_generic.AddElement("kinaBodySprite", new SpriteViewElement("VOID"));
                }
                else
                {
                    m_generic.AddElement("kinaFullSprite", new SpriteViewElement("Kina" + m_knight.Trait.Name));
                    m_generic.AddElement("kinaBodySprite", new SpriteViewElement("Body" + m_knight.Trait.Name));
                    m_generic.AddElement("kinaHelmetSprite", new SpriteViewElement("h" + m_knight.Helmet));
                    m_generic.AddElement("kinaShoulderSprite", new SpriteViewElement("shoulder" + m_knight.Trait.Name));
                }

            }
        }

        /// <summary>
        /// Change notifications come from the merged model rather than from m_generic directly.
        /// </summary>
        public IEventRegister OnModelChanged { get { return m_merged.OnModelChanged; } }

        private IViewModel m_merged;
        private IKnight m_knight;
        private bool m_inQuest;
        private GenericViewModel m_generic = new GenericViewModel();

        public IEnumerator<IViewModel> GetEnumerator()
        {
            yield return this;
        }
    }
}
