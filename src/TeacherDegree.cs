/*
 * Three fixed degree values, each pairing an integer with a description key that is translated on
 * read. Convert searches ALL for the matching integer.
 */
using Common;

namespace Game {
  public class TeacherDegree {
    private readonly int intValue;
    private readonly string description;

    private TeacherDegree(int intValue, string description) {
      this.intValue = intValue;
      this.description = description;
    }

    /// <summary>
    /// For example, 2 returns MASTERS. A value with no match, such as 0, fails the assertion and,
    /// if execution continues, yields null.
    /// </summary>
    public static TeacherDegree Convert(int value) {
      for (int i = 0; i < ALL.Length; i++) {
        if (ALL[i].IntValue == value) {
          return ALL[i];
        }
      }
      Assertion.Assert(false, "Can't convert the specified value {0}".FormatWith(value));
      return null;
    }

    public static readonly TeacherDegree BACHELORS = new TeacherDegree(1, "Bachelors");
    public static readonly TeacherDegree MASTERS = new TeacherDegree(2, "Masters");
    public static readonly TeacherDegree DOCTORATE = new TeacherDegree(3, "Doctorate");
    /// <summary>
    /// ALL must stay after the three fields above. Static initializers run in textual order, so
    /// placing it earlier would fill it with nulls.
    /// </summary>
    public static readonly TeacherDegree[] ALL = new TeacherDegree[] { BACHELORS,
                                                                       MASTERS,
                                                                       DOCTORATE };

    public int IntValue {
      get { return intValue; }
    }

    public string LocalizedDescription {
      get { return LocalizationCenter.GetTranslation(description); }
    }
  }
}
