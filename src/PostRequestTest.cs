/*
 * On Start, runs a coroutine that posts one multipart form section to a local endpoint. It waits
 * for the response, then logs either the network error or a success message.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

namespace Game {
  public class PostRequestTest : MonoBehaviour {

    private void Start() {
      StartCoroutine(Send());
    }

    private IEnumerator Send() {
      List<IMultipartFormSection> form = new List<IMultipartFormSection>();
      form.Add(new MultipartFormDataSection("selection=0"));

      UnityWebRequest request = UnityWebRequest.Post("http://localhost:8080/process", form);

      yield return request.Send();

      if (request.isNetworkError) {
        Debug.Log(request.error);
      } else {
        Debug.Log("Form sent successfully!");
      }
    }
  }
}
