using System.Runtime.Serialization;
using IntrusiveReflection;

namespace model
{
    /// <summary>
    /// Days count from 0; a week is seven days, and its tax grows by 10 each week. DaysRemaining is
    /// the number of days left before payday, this one included.
    /// </summary>
    [DataContract]
    [SerializeThis]
    public class Day : IDay
    {
        [DataMember(Name = "AbsoluteDay"), Serialize]
        private int m_absoluteDay;

        public Day(int absoluteDay)
        {
            m_absoluteDay = absoluteDay;
        }

        Day() // Deserialization-only constructor
        {
        }

        public int AbsoluteDay { get { return m_absoluteDay; } }

        public int DayOfTheWeek { get { return m_absoluteDay % 7; } }

        public int Week { get { return m_absoluteDay / 7; } }

        public int DaysRemaining { get { return 7 - DayOfTheWeek; } }

        public int Tax { get { return 10 * (Week + 1); } }

        public Day Next()
        {
            return new Day(m_absoluteDay + 1);
        }
    }
}
