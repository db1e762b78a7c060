using System.Collections;
using System.Collections.Generic;

namespace controller
{
    /// <summary>
    /// The week's bill: the salaries and the tax of the week's last day. Ok takes it from the bank,
    /// and the game is over when that leaves the funds below 0.
    /// </summary>
    public class EndOfTheWeekResult : ILogicalPopUp, IViewModel
    {
        private IInternalKnightsIncBank m_bank;
        private CEventSlot m_onGameOver;
        private GenericViewModel m_generic = new GenericViewModel();

        public EndOfTheWeekResult(int salaries, int tax, IInternalKnightsIncBank bank, CEventSlot onGameOver)
        {
            m_bank = bank;
            m_onGameOver = onGameOver;
            ExpensesValue = salaries + tax;
            m_generic.AddText("bankCurrentTotalSalary", salaries.ToString());
            m_generic.AddText("bankCurrentTax", tax.ToString());
            m_generic.AddText("bankTotalPaymentValue", ExpensesValue.ToString());
        }

        public int ExpensesValue { get; private set; }

        public void Ok()
        {
            m_bank.CreateChangeFundsPopUp(-ExpensesValue).Ok();
            if (m_bank.Funds < 0)
            {
                m_onGameOver.Trigger();
            }
        }

        public bool GetElement(string key, out IViewElement element)
        {
            return m_generic.GetElement(key, out element);
        }

        public IEventRegister OnModelChanged { get { return m_generic.OnModelChanged; } }

        public IEnumerator<IViewModel> GetEnumerator()
        {
            yield return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return this;
        }
    }
}
