/*
 * Resolves one knight's quest with a random roll against the quest's risk for that knight. Finish
 * then applies the outcome to the knight's experience and smile and fills view entries describing
 * it. The class is itself a view model: lookups go to a merged model, and after Finish the keys
 * Finish added take precedence over the knight's own elements. The roll happens at most once, on
 * the first read of Result or in Finish, and Finish has effect only the first time it is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using model;

namespace controller
{
	public class QuestSolver : IQuestSolver
	{
        private GenericViewModel m_generic = new GenericViewModel();
        /// <summary>
        /// Replaced in the constructor by m_generic merged with the knight.
        /// </summary>
        private IViewModel m_merged = new GenericViewModel();

        private IRandom m_random;
		private Knight m_kina;
		private IQuest m_quest;
		private bool m_success;
		private bool m_resolved;
        private bool m_finished;

		public QuestSolver(Knight kina, IQuest quest, IRandom random)
		{
            // The knight is the second model here, so on a key both define, the knight's element
            // is returned until Finish merges again.
            m_merged = m_generic.Merge(kina);
            m_random = random;
			m_kina = kina;
			m_quest = quest;
		}

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;
        }

		private bool CalculateResult()
		{
			float r = m_random.Value();
			float risk = m_quest.GetRisk(m_kina);
			// Success needs the roll to strictly exceed the risk: with risk 0.3, a roll of 0.3
			// fails and 0.31 succeeds.
			m_success = r > risk;
			m_resolved = true;
			return m_success;
		}
        public bool Result
        {
			get
	        {
	            if(!m_resolved)
	            {
	                return CalculateResult();
	            }
	            return m_success;
	        }
		}

        public void Finish()
        {
            // Guards the knight changes below from being applied twice.
            if( m_finished )
                return;

            m_finished = true;

            if(!m_resolved)
            {
                CalculateResult();
            }

            // Captured before any change so the view can show the face before and after, for
            // example "happy3" then "happy4".
            int oldSmile = m_kina.Smile;
            m_generic.AddElement("kinaOldSmile",new SpriteViewElement("happy" + oldSmile));

            m_generic.AddText("QuestName",m_quest.Name);
            // Rank is offset by one for the sprite name, so rank 0 shows sprite "1".
            m_generic.AddElement("QuestRank",new SpriteViewElement(m_quest.Rank+1));
            if(m_success)
            {
                int oldLevel = m_kina.Level;

                m_kina.Experience += Quest.Reward;
                m_kina.Smile += 1;

                m_generic.AddText("questResult","Succeeded!");
                m_generic.AddColor("questResultColor",new Color(0.019f,0.6235f,0.000f));    
                m_generic.AddText("solverReward",m_quest.Reward.ToString());            
                m_generic.AddElement("solverRewardIcon",new SpriteViewElement("CoinIcon"));

                m_generic.AddText("solverMessage","Heroically brought to our INC.:");

                // Compared with the level captured before experience was added, so the level-up
                // and new-salary entries appear only if this reward raised the level.
                if(m_kina.Level > oldLevel)
                {
                    m_generic.AddElement("kinaLevelUp",new SpriteViewElement("level up"));
                    m_generic.AddText("kinaNewSalaryMessage","New Salary:");
                    m_generic.AddText("kinaSalary",m_kina.Salary.ToString());
                    m_generic.AddElement("kinaNeWSalaryIcon",new SpriteViewElement("CoinIcon"));
                } 
            }
            else
            {
                m_kina.Experience = m_kina.Experience;
                m_kina.Smile -=1;

                m_generic.AddText("questResult","Failed!");
                m_generic.AddColor("questResultColor",new Color(1.00f,0.00f,0.00f));
                // Failure writes blank text and the "VOID" sprite into the same keys success
                // fills, so those keys resolve to empty content rather than being missing.
                m_generic.AddText("solverReward"," ");
                m_generic.AddElement("solverRewardIcon",new SpriteViewElement("VOID"));

                m_generic.AddText("solverMessage"," ");
            }

            // Quitting is decided after this quest's smile change, so a knight at smile 1 who
            // fails drops to 0 and quits.
            if(m_kina.Smile <= 0)
            {
                m_generic.AddElement("kinaQuit",new SpriteViewElement("quit"));
                m_generic.AddText("kinaQuitFeeMessage","Quit Fee:");
                // The fee is shown negated, so a fee of 50 displays as "-50".
                m_generic.AddText("kinaQuitFee",(-m_kina.QuitFee).ToString());
                m_generic.AddElement("kinaQuitFeeIcon",new SpriteViewElement("CoinIcon"));

                // Replaces the solverMessage set in either branch above.
                m_generic.AddText("solverMessage","\"Enough of this humiliation, I quit!\"");
            }
            else
            {
                m_generic.AddElement("kinaQuit",new SpriteViewElement("VOID"));
                m_generic.AddText("kinaQuitFeeMessage"," ");
                m_generic.AddText("kinaQuitFee"," ");
                m_generic.AddElement("kinaQuitFeeIcon",new SpriteViewElement("VOID"));
            }

            m_generic.AddElement("kinaSmile",new SpriteViewElement("happy" + m_kina.Smile));

            // m_generic becomes the second model of the new merge, so from now on its keys
            // override the knight's.
            m_merged = m_merged.Merge(m_generic);

        }


		public int Reward
		{
			get
			{
				return m_quest.Reward;
			}
		}

	    public IKnight Knight 
	    {
	        get
	        {
	            return m_kina;
	        }
	    }

	    public IQuest Quest
	    {
	        get
	        {
	            return m_quest;
	        }
	    }

        public bool GetElement( string key, out IViewElement element )
        {
            return m_merged.GetElement(key,out element);
        }

        /// <summary>
        /// Read from whichever merged model is current at the time of the call; Finish replaces
        /// that model.
        /// </summary>
        public IEventRegister OnModelChanged
        {
            get
            {
                return m_merged.OnModelChanged;
            }
        }

        public IEnumerator<IViewModel> GetEnumerator()
        {
            yield return this;
        }
    }
}
