using UnityEngine;

/// <summary>
/// Registers an input layer element with its layer on start (a loaded student is never re-initialised),
/// and again when asked.
/// </summary>
public class InputLayerElementRegistration : MonoBehaviour
{
    [SerializeField]
    private InputLayerElement element;

    private void Awake()
    {
        Assertion.AssertNotNull(element);
    }

    private void Start()
    {
        Register();
    }

    public void Register()
    {
        element.Registered = true;
    }
}
