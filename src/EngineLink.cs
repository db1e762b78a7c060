/*
 * Builds the game and its scenario manager on first use, either by loading each part from
 * PlayerPrefs strings or by creating a default, and writes them back on save. GetInstance creates
 * one persistent GameObject that holds the EngineLink. GameInstance builds KnightsInc from four
 * DeserializeOrCreate loaders, hooks turn-start and knight-added events to SerializeAll, raises
 * the stored format version, then saves at once. ScenarioManager is built on first read and passes
 * in GameInstance, so the game exists before any scenario manager.
 */
using System;
using UnityEngine;
using view;
using controller;

public class EngineLink : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys under which each part of the save is stored; GAME_VERSION holds the save
	/// format number.
	/// </summary>
	const string KNIGHTS_PARTY = "knightsParty";
	const string TURN_CONTROLLER = "turnController";
	const string QUEST_MANAGER = "questManager";
	const string KNIGHTS_BANK = "knightsBank";
	const string SCENARIOS = "scenarios";
	const string GAME_VERSION = "gameversion";
	/// <summary>
	/// Format number written once GameInstance has been built, whenever the stored version is
	/// lower.
	/// </summary>
	const int CURRENT_VERSION = 2;

	static private EngineLink 		s_instance;

    /// <summary>
    /// Null until GameInstance is first read; ResetGameInstance clears it so the next read loads
    /// again from PlayerPrefs.
    /// </summary>
    KnightsInc						m_gameInstance;

	GameScenarioManager 			m_scenarioManager;

	KnightsIncSerialization			m_serialization = new KnightsIncSerialization();



    public bool PlayHowToPlay
    {
        get 
        {
            if(PlayerPrefs.HasKey("PlayHowToPlay"))
            {
                // Any stored value other than 1 reads as false.
                int i = PlayerPrefs.GetInt("PlayHowToPlay");

                if(i == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else // If we don't read any prefs key, we suppose that it is the first time the application is opened
            {
                return true;
            }            
        }

        set 
        {
            // Stored as 1 or 0; it reaches disk at the next PlayerPrefs.Save.
            if(value)
            {
                PlayerPrefs.SetInt("PlayHowToPlay", 1);
            }
            else
            {
                PlayerPrefs.SetInt("PlayHowToPlay", 0);
            }
        }
    }

    
    public static EngineLink GetInstance()
    {
        if(s_instance == null)
        {
			GameObject go = new GameObject("_EngineLink");
			// DontDestroyOnLoad keeps this object, and the game it has loaded, alive across scene
			// loads such as the one in BackToMainMenu.
			DontDestroyOnLoad (go);
            s_instance = go.AddComponent<EngineLink>();        
        }

        return s_instance;
    }

	private IInternalTurnController DeserializeOrCreateTurn()
	{
		if(PlayerPrefs.HasKey(TURN_CONTROLLER))
		{
			string strTurn = PlayerPrefs.GetString(TURN_CONTROLLER);
			
			// A save marked version 1 (also assumed when no version key exists), or a string that
			// begins with "<", is read by the type's own DeserializeForGame; otherwise the generic
			// serializer reads it and Initialize is called. The other loaders follow the same
			// pattern.
			if(GameVersion == 1 || strTurn.StartsWith("<"))
			{
				return TurnController.DeserializeForGame(strTurn);
			}
			else
			{
				var obj = m_serialization.Deserialize(strTurn) as TurnController;
				obj.Initialize();
				return obj;
			}
		}
		else
		{
			return new TurnController();
		}
	}
	
	private IInternalKnightsParty DeserializeOrCreateParty()
	{
		if(PlayerPrefs.HasKey(KNIGHTS_PARTY))
		{
			string strParty = PlayerPrefs.GetString(KNIGHTS_PARTY);
			
			if(GameVersion == 1 || strParty.StartsWith("<"))
			{
				return KnightsParty.DeserializeForGame(strParty);
			}
			else
			{
				var obj = m_serialization.Deserialize(strParty) as KnightsParty;
				obj.Initialize();
				return obj;
			}
		}
		else
		{
			// With nothing saved, a new party is built with a fresh NameController.
			return new KnightsParty(2,
			                        8,
			                        new NameController());
		}
		
		
	}

	private IInternalQuestManager DeserializeOrCreateQuests()
	{
		if(PlayerPrefs.HasKey(QUEST_MANAGER))
		{
			string strQuests = PlayerPrefs.GetString(QUEST_MANAGER);
			
			
			if(GameVersion == 1 || strQuests.StartsWith("<"))
			{
				return QuestManager.DeserializeForGame(strQuests);
			}
			else
			{
				var obj = m_serialization.Deserialize(strQuests) as QuestManager;
				obj.Initialize();
				return obj;
			}
		}
		else
		{
			return new QuestManager(new UnityRandom());
		}
	}

	private IInternalKnightsIncBank DeserializeOrCreateBank()
	{
		if(PlayerPrefs.HasKey(KNIGHTS_BANK))
		{
			string strBank = PlayerPrefs.GetString(KNIGHTS_BANK);
			
			if(GameVersion == 1 || strBank.StartsWith("<"))
			{
				return KnightsIncBank.DeserializeForGame(strBank);
			}
			else
			{
				var obj = m_serialization.Deserialize(strBank) as KnightsIncBank;
				obj.Initialize();
				return obj;
			}
		}
		else
		{
			return new KnightsIncBank(40);
		}

	}

	private GameScenarioManager DeserializeOrCreateScenarioManager(KnightsInc kInc)
	{
		GameScenarioManager manager = null;
		if(PlayerPrefs.HasKey(SCENARIOS))
		{
			string strScenarios = PlayerPrefs.GetString(SCENARIOS);
			if(GameVersion == 1 || strScenarios.StartsWith("<"))
			{
				manager = GameScenarioManager.DeserializeForGame(strScenarios , kInc);
			}
			else
			{
				// Only this loader catches failures: if the serializer throws, or returns
				// something that is not a GameScenarioManager so Initialize hits null, a fresh
				// manager replaces the stored one.
				try 
				{
					manager = m_serialization.Deserialize(strScenarios) as GameScenarioManager;
					manager.Initialize(kInc);
				}
				catch
				{
					manager = new GameScenarioManager(kInc);
				}



			}
		}
		else
		{
			manager = new GameScenarioManager(kInc);
		}

		// Each completed scenario writes only the scenario manager and flushes PlayerPrefs, so
		// scenario progress is kept without a full save.
		manager.OnAnyScenarioCompleted.Register(CListeners.Make(() => {
			SerializeScenarioManager();
			PlayerPrefs.Save();

			
			}));
		return manager;
	}
	
	/*
	 * 
	 * Public Methods
	 * 
	 */
	public void SaveGame()
	{
		SerializeAll();
	}

	public void DeleteSave()
	{
		// Removes the four game-part keys, then drops the cached objects so the next GameInstance
		// read builds defaults.
		PlayerPrefs.DeleteKey(KNIGHTS_PARTY);
		PlayerPrefs.DeleteKey(TURN_CONTROLLER);
		PlayerPrefs.DeleteKey(QUEST_MANAGER);
		PlayerPrefs.DeleteKey(KNIGHTS_BANK);
		
		ResetGameInstance();
	}
    
    public void ResetGameInstance()
    {
        m_gameInstance = null;
        m_scenarioManager = null;
    }
	
	void SerializeAll()
	{
		// Each part serializer reads GameInstance, so calling this before the game exists builds
		// it first.
		SerializeParty();
		SerializeTurn();
		SerializeQuests();
		SerializeBank();
		SerializeScenarioManager();
		
		PlayerPrefs.Save();
	}

	public void BackToMainMenu(bool resetGame)
	{
		view.EventHandler.Clear();


		if(resetGame)
		{
			DeleteSave();
		}
		// Runs even without a reset, so a kept save is reloaded fresh from PlayerPrefs on the next
		// GameInstance read.
		ResetGameInstance();

		Application.LoadLevel("mainMenu");
	}

	private void SerializeParty()
	{
		string strParty = m_serialization.Serialize( GameInstance.KnightsParty);
		PlayerPrefs.SetString(KNIGHTS_PARTY, strParty);
	}
	
	private void SerializeTurn()
	{
		string strTurn = m_serialization.Serialize(GameInstance.TurnController);
		
		PlayerPrefs.SetString(TURN_CONTROLLER, strTurn);

	}
	
	private void SerializeQuests()
	{
		string strQuests = m_serialization.Serialize(GameInstance.QuestManager);
		
		PlayerPrefs.SetString(QUEST_MANAGER, strQuests);

	}

	private void SerializeScenarioManager()
	{
		// If the scenario manager was never built, nothing is written and any stored SCENARIOS
		// string stays as it is.
		if(m_scenarioManager != null)
		{
			string str = m_serialization.Serialize(m_scenarioManager);
			PlayerPrefs.SetString(SCENARIOS, str);
			Debug.Log(str);
		}
	}
	
	private void SerializeBank()
	{
		string strBank = m_serialization.Serialize(GameInstance.KnightsIncBank);
		
		PlayerPrefs.SetString(KNIGHTS_BANK, strBank);

	}

	
	public GameScenarioManager ScenarioManager
	{
		get
		{
			
			if(m_scenarioManager == null)
			{
				m_scenarioManager = DeserializeOrCreateScenarioManager(GameInstance);
			}
			return m_scenarioManager;
		}
	}
	
	   
	int GameVersion
	{
		get
		{
			if(PlayerPrefs.HasKey(GAME_VERSION))
			{
				return PlayerPrefs.GetInt(GAME_VERSION);
			}
			else
			{
				// A missing key reads as 1, so such saves take the DeserializeForGame path.
				return 1;
			}
		}
	}
                
    public KnightsInc GameInstance
    {
        get
        {
            if(m_gameInstance == null)
            {

				// The loaders are handed over as delegates; the lines below then read
				// TurnController and KnightsParty from the built game.
				m_gameInstance = new KnightsInc(
					DeserializeOrCreateParty,
                    DeserializeOrCreateTurn,
                    DeserializeOrCreateQuests,
                    DeserializeOrCreateBank);




						
				//Listen for game Changes... to Save
				m_gameInstance.TurnController.OnTurnStarted.Register(CListeners.Make(SerializeAll));
				// Every turn start and every added knight saves the whole game.
				m_gameInstance.KnightsParty.OnKnightAdded.Register(CListeners.Make(SerializeAll));


				// The version is raised only after the loaders have run, because each loader reads
				// GameVersion to choose its format.
				if(GameVersion < CURRENT_VERSION)
				{
					PlayerPrefs.SetInt(GAME_VERSION, CURRENT_VERSION);
					PlayerPrefs.Save();
				}

				// Rewrites every part in the current format at once. m_gameInstance is already
				// set, so the GameInstance reads inside SerializeAll return it instead of building
				// it again.
				SaveGame();
            }
            
            return m_gameInstance;
                    
        }
    }

   
}
