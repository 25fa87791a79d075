/*
 * Holds one student's simulated exam scores per subject and derives the pass and fail counts, the
 * pass ratio and the year verdict. Process must be called before any other query, because every
 * member reads the map it fills.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    internal class StudentExamResult : AcademiaComponent
    {
        public bool PassedSchoolYear
        {
            // The student passes the year only with a strict majority of passed subjects. For
            // example, 2 passes out of 4 subjects is a failure.
            get { return passCount > FailCount; }
        }

        internal Student Student
        {
            get { return student; }
        }

        public int PassCount
        {
            get { return passCount; }
        }

        public int FailCount
        {
            // Every subject in the map that did not pass counts as a failure.
            get { return resultMap.Count - passCount; }
        }

        public float PassPercentage
        {
            get { return (float)passCount / (float)resultMap.Count; }
        }

        public bool HasPassed(string subjectName)
        {
            // The dictionary indexer throws KeyNotFoundException for a subject that the last
            // Process call did not include.
            return resultMap[subjectName] >= PASSING_GRADE;
        }

        public int GetScore(string subjectName)
        {
            return resultMap[subjectName];
        }

        void Awake()
        {
            student = GetComponent<Student>();
        }

        /// <summary>
        /// Earlier results are cleared, so each call replaces rather than adds.
        /// </summary>
        public void Process(SubjectLearning learning)
        {
            resultMap.Clear();
            passCount = 0;
            
            var subjects = learning.Subjects;
            foreach (var subject in subjects)
            {
                var passCount = 0;
                for (int i = 0; i < SCORE_COUNT; ++i)
                {
                    // Random.Range with int bounds excludes the maximum, so each draw is 1 to 100.
                    // With 80 points, each of the 100 draws hits with an 80% chance, averaging
                    // about 80 hits.
                    var score = Random.Range(1, 101);
                    if (score <= subject.Points)
                    {
                        ++passCount;
                    }
                }

                // A subject passes with 75 or more hits out of 100. The hit count itself is stored
                // as the score.
                if (passCount >= PASSING_GRADE)
                {
                    ++this.passCount;
                }
                resultMap[subject.Subject] = passCount;
            }
        }

        //

        private Student student;
        private int passCount;
        private const int PASSING_GRADE = 75;
        private const int SCORE_COUNT = 100;
        private readonly Dictionary<string, int> resultMap = new Dictionary<string, int>();
    }
}
