/*
 * Shows costs, tax and funds, plus a total payment whose text and colour are computed here. Start
 * merges the cost, tax and funds view models and recomputes the total whenever that merge changes.
 * It then renders the merge with the total added.
 */
using System;
using controller;

namespace view
{
    public class MoneyFlowSlot: UnityModelRendererGroup
    {
        void Start()
        {
            IViewModel merged = new GenericViewModel();

            ITurnController turnController = EngineLink.GetInstance().GameInstance.TurnController;
            controller.IKnightsParty knightsParty = EngineLink.GetInstance().GameInstance.KnightsParty;
            IKnightsIncBank bank = EngineLink.GetInstance().GameInstance.KnightsIncBank;

            GenericViewModel genericTotalCost = new GenericViewModel();

            CostViewModel costViewModel = new CostViewModel(knightsParty);
            TaxViewModel taxViewModel = new TaxViewModel(turnController);
            FundsViewModel fundsViewModel = new FundsViewModel(bank);

            
            // The total is the party's weekly cost plus the current day's tax. It is red when
            // above the funds and green otherwise, e.g. cost 30 plus tax 10 gives 40, which is red
            // against funds of 35.
            Action refresh = delegate()
                             {
                                 string total =
                                 (knightsParty.GetWeeklyCost() + turnController.GetCurrentDay().Tax).ToString();

                                 genericTotalCost.AddText("bankTotalPaymentValue", total);
                                 UnityEngine.Color c = new UnityEngine.Color();
                                 if (int.Parse(total) > bank.Funds)
                                 {
                                     c = new UnityEngine.Color(1, 0,0);
                                 } else
                                 {
                                     c = new UnityEngine.Color(0.019f, 0.6235f, 0);
                                 }

                                 genericTotalCost.AddColor("bankTotalPaymentColor", c);
                                 
                             };
            // Runs once now so the total exists before SetModel. Later runs come from the listener
            // below.
            refresh();

            merged = costViewModel.Merge(taxViewModel);
            merged = merged.Merge(fundsViewModel);
            merged.OnModelChanged.Register(CListeners.Make(refresh));
            merged = merged.Merge(genericTotalCost);

            SetModel(merged);
        }
    }
}
