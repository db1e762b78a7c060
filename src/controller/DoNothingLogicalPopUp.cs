namespace controller
{
    /// <summary>For pop-ups that only show something: OK just closes them.</summary>
    public class DoNothingLogicalPopUp : ILogicalPopUp
    {
        public void Ok()
        {
        }
    }
}
