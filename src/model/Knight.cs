  /*
   * Models one knight: it holds a trait, experience, helmet, happiness and name, and exposes
   * itself as a view model by filling a lazily built GenericViewModel with keyed texts, sprites
   * and progress bars. Level is worked out from experience against a threshold table, and level in
   * turn sets salary, beg reward and daily fee. The Smile, InQuest and Experience setters push
   * fresh display entries into the cached view model each time they run, and a level change fires
   * the level-up event with the previous level. Enumerating a knight yields only the knight
   * itself.
   */
  using System;
  using System.Collections.Generic;
  using UnityEngine;
  using System.Runtime.Serialization;
  using IntrusiveReflection;
  using System.Collections;

  namespace model
  {
      [DataContract]
      [SerializeThis]
      public class Knight  : IEnumerable, IEnumerable<IViewModel>,  IKnight, IViewModel
      {
      	/// <summary>
      	/// Carries no serialization attributes, so quest state is not saved with the other fields.
      	/// </summary>
      	bool m_inquest = false;
          [DataMember(Name = "Trait"), Serialize]
          private Trait m_trait;
          
          [Serialize]
          [DataMember(Name = "Experience")]
          private int m_experience;

          [DataMember(Name = "Helmet"), Serialize]
          private int m_helmet;

          [DataMember(Name = "Happiness"), Serialize]
          private int m_smile;

          /// <summary>
          /// Experience value from before the most recent Experience assignment; XpProgressOld
          /// reads it and it is not serialized.
          /// </summary>
          private int m_oldExperience;
          /// <summary>
          /// Created lazily by either the Experience setter or OnLeveledUp, so both use the same
          /// slot.
          /// </summary>
          CEventSlot<int> m_onLevelUp;
          /// <summary>
          /// Cache built on the first GetMyGeneric call; the setters update it from then on.
          /// </summary>
          GenericViewModel m_generic;


          public Knight(string name)
              : this(name, new Trait("Bundao", Color.white))
          {
          }

          Knight() // Deserialization-only constructor
          {
          }

          /// <summary>
          /// Name and trait must be set first, because the Experience and Smile setters call
          /// GetMyGeneric, which reads Name, FirstName, Trait and Helmet. Helmet is assigned before
          /// Experience so the cached helmet sprite gets the rolled value; Random.Range with ints
          /// excludes the upper bound, giving 1 to 22.
          /// </summary>
          public Knight(string name, Trait trait)
          {
              Name = name;
              m_trait = trait;
              Helmet = UnityEngine.Random.Range(1, 23);
              // The first GetMyGeneric call happens here, building the view model and the level-up
              // slot.
              Experience = 0;
          	   Smile = 3;
          }

          /// <summary>
          /// Number of experience needed to reach new levels.
          /// </summary>
          private static readonly int[] LEVEL_THRESHOLDS = new int[] { 
              20, 50, 100, 180, 310, 520, 860, 1410, 2300
          };

          /// <summary>
          /// All possible salary levels.
          /// </summary>
          private static readonly int[] SALARY_ARRAY = new int[] {
              20, 30, 50, 65, 100, 130, 145, 190, 250, 315
          };


          [DataMember(Name = "Name"), Serialize]
          public string Name { get; set; }
          
          /// <summary>
          /// Yields the knight as a one-element sequence, matching the generic enumerator below.
          /// </summary>
          IEnumerator IEnumerable.GetEnumerator() {
              yield return this; 
          }


          [Ignore]
          public int Smile
          {
              get { return m_smile; }
              // Clamps to the range 0..3, so 5 stores 3 and -1 stores 0, then refreshes the
              // "happy0".."happy3" sprite and the quit marker.
              set
              {
                  m_smile = value;
                  if (m_smile > 3) 
                  {
                      m_smile = 3;  
                  }
                  if (m_smile < 0)
                  {
                      m_smile = 0;                            
                  }

                  GetMyGeneric().AddElement("kinaSmile", new SpriteViewElement("happy" + Smile));

                  if (Smile <= 0)
                  {
                  	// m_generic is already built by the GetMyGeneric call two lines above.
                  	m_generic.AddElement("kinaQuit", new SpriteViewElement("quit"));
                  }
                  else
                  {
                  	m_generic.AddElement("kinaQuit", new SpriteViewElement("VOID"));
                  }
              }
          }

          [Ignore]
          public string FirstName
          {
              // Drops the first four characters and keeps the text up to the first comma, so "Sir
              // Lancelot, the Brave" gives "Lancelot"; names shorter than four characters throw
              // from Substring.
              get { return Name.Substring(4).Split(',')[0]; }

          }

          [Ignore]
          public int QuitFee { get { return Salary; } }
          /// <summary>
          /// Level ranges from 0 to 9, and each level has one entry in SALARY_ARRAY.
          /// </summary>
          [Ignore]
          public int Salary { get { return SALARY_ARRAY[Level]; } }
          /// <summary>
          /// Floors salary divided by 2.5, so a salary of 65 gives 26.
          /// </summary>
          [Ignore]
          public int BegReward { get { return Mathf.FloorToInt(Salary / 2.5f); } }
          [Ignore]
          public ITrait Trait { get { return m_trait; } }
          
          [Ignore]
          public bool InQuest
          {
              // Reading this property also rewrites the kinaInQuest text in the view model.
              get 
              {   
              	  GetMyGeneric().AddText("kinaInQuest", m_inquest.ToString());
              	  return m_inquest;
              	}

              // While the knight is on a quest the full-body sprite is blanked with "VOID", and on
              // return it is restored to the trait sprite.
              set 
              {
                  m_inquest = value;
                   
              	if (m_inquest == true) 
              	{ 
              		GetMyGeneric().AddElement("kinaFullSprite", new SpriteViewElement("VOID"));
              		GetMyGeneric().AddText("kinaInQuest", m_inquest.ToString());
              		
              	}
              	else
              	{

              		GetMyGeneric().AddElement("kinaFullSprite", new SpriteViewElement("Kina" + this.Trait.Name));
              		GetMyGeneric().AddText("kinaInQuest", m_inquest.ToString());
              	}		
             }
          }

          [Ignore]
          public int Helmet
          {
              get { return m_helmet; }
              set { m_helmet = value; }
          }
          
          [Ignore]
          public int Experience
          {
              get { return m_experience; }
              set
              {
              	// Read before m_experience changes, so it holds the old level for the comparison
              	// and the event argument.
              	int level = this.Level;
              	if (m_onLevelUp == null)
                  {
                      m_onLevelUp = new CEventSlot<int>();
                  }

                  m_oldExperience = m_experience;
                  m_experience = value;
                  
                  GetMyGeneric().AddElement("xpProgress", new ProgressBarElement(XpProgress));
                  m_generic.AddElement("xpProgressNew", new ProgressBarElement(XpProgress));
	        	  m_generic.AddElement("xpProgressOld", new ProgressBarElement(XpProgressOld));

                  // Any change counts here, a drop in level as well as a rise. The level text is
                  // shown 1-based, and subscribers get the level from before the change.
                  if (Level != level)
                  {
                      GetMyGeneric().AddText("kinaLVLvalue", (Level + 1).ToString());
                      GetMyGeneric().AddText("kinaSalary", Salary.ToString());
                      GetMyGeneric().AddText("kinaSalaryDaily", Salary.ToString());
                      GetMyGeneric().AddText("begReward", BegReward.ToString());
                      m_onLevelUp.Trigger(level);
                  }
                  else 
                  {
                  	  // With no level change the level-up sprite and salary messages are blanked.
                  	  GetMyGeneric().AddElement("kinaLevelUp", new SpriteViewElement("VOID"));
					  m_generic.AddText("kinaNewSalaryMessage", " ");
					  m_generic.AddText("kinaSalaryDaily", " ");
					  m_generic.AddElement("kinaNeWSalaryIcon", new SpriteViewElement("VOID"));
				  }
              }
          }

          [Ignore]
          public int Level
          {
              get
              {
                  // Counts the thresholds the experience has reached: 120 xp passes 20, 50 and 100
                  // but not 180, giving level 3, and 2300 or more gives the maximum of 9.
                  int level;
                  for (level = 0; level < LEVEL_THRESHOLDS.Length; level++)
                  {
                      if (m_experience < LEVEL_THRESHOLDS[level])
                      {
                          break;
                      }
                  }
                  return level;
              }
          }

          /// <summary>
          /// Fraction of the current level's band already earned: at 120 xp on level 3,
          /// (120-100)/(180-100) = 0.25. At maximum level there is no next threshold, so it returns
          /// 0.
          /// </summary>
          float XpProgress
          {
              get
              {
                  int level = this.Level;
                  if (level != LEVEL_THRESHOLDS.Length)
                  {
                      int upperThreshold = LEVEL_THRESHOLDS[level];
                      int lowerThreshold = level == 0 ? 0 : LEVEL_THRESHOLDS[level - 1];
                      return Mathf.Clamp01((Experience - lowerThreshold) / (float)(upperThreshold - lowerThreshold));
                  }
                  return 0;
              }
          }

          /// <summary>
          /// Uses the current level's band with the previous experience and clamps, so old 90 and
          /// new 120 give (90-100)/80, clamped to 0.
          /// </summary>
          float XpProgressOld
          {
              get
              {
                  int level = this.Level;
                  if (level != LEVEL_THRESHOLDS.Length)
                  {
                      int upperThreshold = LEVEL_THRESHOLDS[level];
                      int lowerThreshold = level == 0 ? 0 : LEVEL_THRESHOLDS[level - 1];
                      return Mathf.Clamp01((m_oldExperience - lowerThreshold) / (float)(upperThreshold - lowerThreshold));
                  }
                  return 0;
              }
          }

          /// <summary>
          /// Name, first name, trait and helmet entries are written only here, when the cache is
          /// first built; later changes to them do not reach the view model.
          /// </summary>
          GenericViewModel GetMyGeneric()
          {
              if (m_generic == null)
              {
                  m_generic = new GenericViewModel();
                  m_generic.AddText("kinaName", Name);
                  m_generic.AddText("kinaFirstName", FirstName);
                  m_generic.AddElement("kinaHeadSprite", new SpriteViewElement("knight portrait " + Trait.Name.ToUpper()));
                  m_generic.AddElement("kinaFullSprite", new SpriteViewElement("Kina" + Trait.Name));
                  m_generic.AddElement("kinaBodySprite", new SpriteViewElement("Body" + Trait.Name));
                  m_generic.AddElement("kinaHelmetSprite", new SpriteViewElement("h" + Helmet));
                  m_generic.AddElement("kinaShoulderSprite", new SpriteViewElement("shoulder" + Trait.Name));
                  m_generic.AddElement("kinaSmile", new SpriteViewElement("happy" + Smile));
                  // Defaults the quit marker to blank; the check below overrides it when happiness
                  // is zero.
                  m_generic.AddElement("kinaQuit", new SpriteViewElement("VOID"));

                  if (Smile <= 0)
                  {
                  	m_generic.AddElement("kinaQuit", new SpriteViewElement("quit"));
                  }
                
                  m_generic.AddText("kinaLVLvalue", (Level + 1).ToString());

                  // Grades all three traits "D", then the next line sets the knight's own trait
                  // key to "A".
                  m_generic.AddText("kinadextrait", "D");
                  m_generic.AddText("kinainttrait", "D");
                  m_generic.AddText("kinastrtrait", "D");
                  m_generic.AddText("kina" + Trait.Name + "trait", "A");
                  m_generic.AddText("kinaTrait", Trait.Name);
                  m_generic.AddColor("kinaTraitColor", Trait.TraitColor);

                  // Replaces the raw trait name with a display word for the three known names; any
                  // other name keeps the raw text set above.
                  switch (Trait.Name)
                  {
                      case "STR":
                          m_generic.AddText("kinaTrait", "Strong");
                          break;
                      case "DEX":
                          m_generic.AddText("kinaTrait", "Nimble");
                          break;
                      case "INT":
                          m_generic.AddText("kinaTrait", "Wise");
                          break;
                  }

                  m_generic.AddText("kinaSalary", Salary.ToString());
                  m_generic.AddText("begReward", BegReward.ToString());
                  m_generic.AddElement("xpProgress", new ProgressBarElement(XpProgress));
                  m_generic.AddElement("xpProgressNew", new ProgressBarElement(XpProgress));
		          m_generic.AddElement("xpProgressOld", new ProgressBarElement(XpProgressOld));
              }
              return m_generic;
          }

          /// <summary>
          /// Creates the slot on demand, so handlers registered before the first experience change
          /// are kept and fired later.
          /// </summary>
          [Ignore]
          public IEventRegister<int> OnLeveledUp
          {
              get
              {
                  if (m_onLevelUp == null)
                  {
                      m_onLevelUp = new CEventSlot<int>();
                  }

                  return m_onLevelUp;
              }
          }
          
          /// <summary>
          /// Element lookup is served by the cached view model, which is built on the first call if
          /// needed.
          /// </summary>
          public bool GetElement(string key, out IViewElement element) {
              return GetMyGeneric().GetElement(key, out element);
          }
          
          [Ignore]
          public IEventRegister OnModelChanged
          {
              get
              {
                  return GetMyGeneric().OnModelChanged;
              }
          }
          
          public IEnumerator<IViewModel> GetEnumerator() {
              yield return this; 
          }

          /// <summary>
          /// Spreads the salary over the days left in the week and rounds up: a salary of 50 with
          /// DayOfTheWeek 4 gives ceil(50/3) = 17. DayOfTheWeek must be below 7.
          /// </summary>
          public int Fee(IDay day)
          {
              return (int) Mathf.Ceil(Salary / (float)(7 - day.DayOfTheWeek));
          }
      }
  }
