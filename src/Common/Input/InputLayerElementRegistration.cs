using UnityEngine;

/// <summary>
/// Registers an input layer element with its layer when asked.
/// </summary>
public class InputLayerElementRegistration : MonoBehaviour
{
    [SerializeField]
    private InputLayerElement element;

    private void Awake()
    {
        Assertion.AssertNotNull(element);
    }

    public void Register()
    {
        element.Registered = true;
    }
}
