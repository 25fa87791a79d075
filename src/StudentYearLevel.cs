namespace Game
{
    /// <summary>
    /// Year levels as the ints that students, slot counts and the "YearLevel" signal parameter
    /// carry.
    /// </summary>
    public static class StudentYearLevel
    {
        public const int FRESHMEN = 1;
    }
}
