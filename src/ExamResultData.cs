/*
 * Counts passes and failures for one year level. ExamResultsHandler resets and refills it each
 * time exams are processed.
 */
namespace Game
{
    internal class ExamResultData
    {
        public void Reset()
        {
            passCount = 0;
            failCount = 0;
        }

        public void AddPass()
        {
            ++passCount;
        }

        public void AddFail()
        {
            ++failCount;
        }

        public int PassCount
        {
            get { return passCount; }
        }

        public int FailCount
        {
            get { return failCount; }
        }

        public float PassPercentage
        {
            get
            {
                // With no results the ratio is 0, avoiding 0/0. It returns a fraction, not a
                // percent: 3 passes and 1 failure give 0.75.
                if (passCount == 0 && failCount == 0) return 0.0f;
                return (float)passCount / (float)(passCount + failCount);
            }
        }

        //

        private int passCount;
        private int failCount;
    }
}
