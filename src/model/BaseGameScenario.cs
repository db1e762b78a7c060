/*
 * Base for completable game scenarios. Subclasses hook into a running game and judge completeness;
 * this class asks that judgement at every turn end. On the first success it marks the scenario
 * completed and turns its view entry into a check. Name, description, rank and the completed flag
 * carry data-contract names, while the per-game completion flag does not. The scenario also serves
 * as a view model backed by a lazily built GenericViewModel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using IntrusiveReflection;
using System.Runtime.Serialization;


namespace model
{
[DataContract]
public abstract class BaseGameScenario : IGameScenario
{
    private CEventSlot<IGameScenario> m_onScenarioComplete;
    private GenericViewModel m_generic;
    
    [Serialize]
    [DataMember(Name="IsCompleted")]
    protected bool m_isCompleted;

    private bool m_isCompletedInCurrentGame;
    protected abstract void SpecificWatchGameInstance(controller.KnightsInc game);
    protected abstract bool VerifyCompleteness(controller.KnightsInc game);
    
    IEnumerator IEnumerable.GetEnumerator()
    {
        yield return this;
    }
    
    /// <summary>
    /// Entries are built on the first call only, from the completion and CanPlay state at that
    /// moment; the completion listener later swaps scenarioCompleted to "check".
    /// </summary>
    protected GenericViewModel GetMyGeneric()
    {
        string iscomplete = "VOID";
        // Shows "locker" when the scenario cannot be played; since the base CanPlay returns false,
        // the base class always shows it.
        string locked = CanPlay()?"VOID":"locker";
        if(m_isCompleted)
            iscomplete = "check";

        if(m_generic == null)
        {
            m_generic = new GenericViewModel();
	        m_generic.AddText("scenarioName",Name);
	        m_generic.AddText("scenarioDesc",Description);
	        // Rank 2 gives the sprite names "3" here and "3-S" on the next line.
	        m_generic.AddElement("scenarioRank",new SpriteViewElement(Rank+1));
            m_generic.AddElement("scenarioRank2",new SpriteViewElement((Rank+1).ToString()+"-S"));
	        m_generic.AddElement("scenarioCompleted",new SpriteViewElement(iscomplete));
            m_generic.AddElement("canPlay",new SpriteViewElement(locked));
        }

        return m_generic;
    }

    [DataMember(Name="Name")]
    public string Name { get; protected set; }

    [DataMember(Name="Description")]
    public string Description { get; protected set; }

    [DataMember(Name="Rank")]
    public int Rank { get; protected set; }

    public BaseGameScenario(string name,string description, int rank)
    {
        Name = name;
        Description = description;
        Rank = rank;
        m_isCompletedInCurrentGame = false;
    }

    /// <summary>
    /// Creates the slot on first use, with the handler that records completion registered as its
    /// first listener.
    /// </summary>
    protected CEventSlot<IGameScenario> MyOnScenarioComplete()
    {
        if(m_onScenarioComplete == null)
        {
            m_onScenarioComplete = new CEventSlot<IGameScenario>();
            m_onScenarioComplete.Register( CListeners.Make(()=>
            {
                m_isCompleted = true;
                m_isCompletedInCurrentGame = true;
                GetMyGeneric().AddElement("scenarioCompleted",new SpriteViewElement("check"));
            } ));
        }
        return m_onScenarioComplete;
    }

    [IgnoreAttribute]
    public bool IsCompleted
    {
        get
        {
            return m_isCompleted;
        }
    }

    public bool GetElement( string key, out IViewElement element )
    {
        return GetMyGeneric().GetElement(key,out element);
    }

    [IgnoreAttribute]
    public IEventRegister OnModelChanged
    {
        get
        {
            return GetMyGeneric().OnModelChanged;
        }
    }

    public void WatchGameInstance( controller.KnightsInc game )
    {
        SpecificWatchGameInstance(game);
        // Once completed in this game, later turn ends skip the check, so the completion event is
        // triggered at most once while the flag stays set.
        game.TurnController.OnTurnEnd.Register( CListeners.Make(()=>
        {
            if( m_isCompletedInCurrentGame )
                return;

            if( VerifyCompleteness(game))
            {
                this.MyOnScenarioComplete().Trigger(this);
            }
        } ) );
    }

    [IgnoreAttribute]
    public IEventRegister<IGameScenario> OnScenarioComplete 
    {
        get
        {
            return MyOnScenarioComplete();
        }
    }

    public IEnumerator<IViewModel> GetEnumerator ()
    {
        yield return this;
    }

    /// <summary>
    /// Base scenarios are not playable; subclasses may override this.
    /// </summary>
    public virtual bool CanPlay()
    {
        return false;
    }
}
}
