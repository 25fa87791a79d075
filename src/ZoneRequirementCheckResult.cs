namespace Game
{
    /// <summary>
    /// Simple pool-able class to hold the result of a requirement check
    /// </summary>
    public class ZoneRequirementCheckResult
    {

        bool passed;
        string text;

        public ZoneRequirementCheckResult()
        {

        }

        public bool Passed
        {
            get { return passed; }
            set { passed = value; }
        }

        public string Text
        {
            get { return text; }
        }

        public void Init(bool passed, string text)
        {
            this.passed = passed;
            this.text = text;
        }

    }
}
