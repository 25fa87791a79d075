using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs its actions when the pointer is pressed inside a rectangle around the object (size and
/// offset in world units, seen through the camera). An InputLayerElement on the object
/// limits this to when that element is active.
/// </summary>
public class BoundedTouchRoutines : MonoBehaviour
{
    [SerializeField]
    private Camera referenceCamera;

    [SerializeField]
    private Vector2 size = new Vector2(1f, 1f);

    [SerializeField]
    private Vector2 offset;

    private readonly List<System.Action> touchedInsideActions = new List<System.Action>();
    private InputLayerElement element;

    private void Awake()
    {
        Assertion.AssertNotNull(referenceCamera);
        element = GetComponent<InputLayerElement>();
    }

    public void AddTouchedInsideAction(System.Action action)
    {
        touchedInsideActions.Add(action);
    }

    private void Update()
    {
        if (!Input.GetMouseButtonDown(0) || (element != null && !element.IsActive))
        {
            return;
        }
        Vector3 pointer = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector3 center = transform.position;
        if (Mathf.Abs(pointer.x - center.x - offset.x) <= size.x / 2f
            && Mathf.Abs(pointer.y - center.y - offset.y) <= size.y / 2f)
        {
            for (int i = 0; i < touchedInsideActions.Count; ++i)
            {
                touchedInsideActions[i]();
            }
        }
    }
}
