/*
 * On Awake, registers a provider for TestRequest queries. The provider logs the request's two
 * values and answers with this component's GameObject.
 */
using Common;

using UnityEngine;

namespace Game {
  public class QueryManagerTestProvider : MonoBehaviour {
    private void Awake() {
      QueryManager.RegisterProvider<TestRequest, GameObject>(TestProvider);
    }

    private GameObject TestProvider(TestRequest request) {
      Debug.Log("intParam: " + request.IntParam);
      Debug.Log("stringParam: " + request.StringParam);

      return this.gameObject;
    }
  }
}
