/*
 * On Start, queries with a TestRequest and logs the name of the GameObject returned.
 */
using Common;

using UnityEngine;

namespace Game {
  public class QueryManagerTestRequestor : MonoBehaviour {

    private void Start() {
      GameObject go = QueryManager.Query<TestRequest, GameObject>(new TestRequest(77, "Hello Query Manager"));
      Debug.Log("result: " + go.gameObject.name);
    }

  }
}
