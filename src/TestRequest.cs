/*
 * A query request carrying one integer and one string, both fixed at construction and exposed
 * read-only.
 */
using Common;

namespace Game {
  public class TestRequest : QueryRequest {
    private readonly int intParam;
    private readonly string stringParam;

    public TestRequest(int intParam, string stringParam) {
      this.intParam = intParam;
      this.stringParam = stringParam;
    }

    public int IntParam {
      get { return intParam; }
    }

    public string StringParam {
      get { return stringParam; }
    }
  }
}
