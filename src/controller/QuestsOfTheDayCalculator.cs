/*
 * Picks the day's quest ranks from a list of base levels. Each level yields two ranks, and each
 * rank is a random step of that level, shifted by an offset and kept in 0..4.
 */
using System.Collections.Generic;
using UnityEngine;

namespace controller
{
    public class QuestsOfTheDayCalculator
    {
    	private IRandom m_random;
    	private int[] m_levels;
    	private int m_offset;

    	public QuestsOfTheDayCalculator(int offset, IRandom rnd, params int[] levels)
    	{
            m_random = rnd;
            m_levels = levels;
            m_offset = offset;
    	}

        /// <summary>
        /// Same as above with no offset.
        /// </summary>
        public QuestsOfTheDayCalculator(IRandom rnd, params int[] levels)
            :this(0, rnd, levels)
        {

    	}

        public IList<int> Ranks
        {
            get
            {
                List<int> ranks = new List<int>();

                for(int i = 0; i < m_levels.Length; i++)
                {
                    // Two independent draws per level, so levels {1, 3} give four ranks: two near
                    // 1, then two near 3.
                    ranks.AddRange(GetRanks(m_levels[i]));
                    ranks.AddRange(GetRanks(m_levels[i]));
                }

                return ranks;
            }
        }

        private IList<int> GetRanks(int lvl)
        {
            List<int> ranks = new List<int>();

            float val = m_random.Value();
            // Rolls below 0.6 keep the level, rolls below 0.8 go one up (not past 4), and the rest
            // go one down (not below 0).
            if(val < 0.6f)
            {
                ranks.Add(lvl);
            }
            else if (val < 0.8f)
            {
                ranks.Add(lvl == 4?lvl:lvl+1);
            }
            else
            {
                ranks.Add(lvl == 0?lvl:lvl-1);
            }

            for( int i =0; i < ranks.Count; i++ )
            {
                // The offset is added after the step and then clamped: level 4, a roll of 0.7 and
                // offset 1 give 4, then 5, clamped to 4.
                ranks[i] = Mathf.Clamp(ranks[i] + m_offset,0,4);
            }

            return ranks;
        }
    }
}
