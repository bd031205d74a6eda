using UnityEngine;

/// <summary>
/// Mouse controller.
/// </summary>
public class MouseController : MonoBehaviour
{
    /// <summary>
    /// Occurs when on selected.
    /// </summary>
    public delegate void OnSelectedAction(Transform obj);
    /// <summary>
    /// The on selected.
    /// </summary>
    public static OnSelectedAction OnSelected;

    /// <summary>
    /// The world layer mask.
    /// </summary>
    public LayerMask worldLayerMask;

    void Update()
    {
        // Only the left button selects.
        if (Input.GetMouseButtonDown(0))
        {
            SelectItem();
        }
    }

    /// <summary>
    /// Selects the item.
    /// </summary>
    void SelectItem()
    {
        Transform objectHit = RetrieveMouseOverObject();

        // This fires even when nothing was hit, passing null, so listeners treat null as a
        // deselect.
        FireOnSelected(objectHit);
    }

    /// <summary>
    /// Fires the on selected.
    /// </summary>
    void FireOnSelected(Transform obj)
    {
        if (OnSelected != null)
        {
            OnSelected(obj);
        }
    }
    
    /// <summary>
    /// Returns the mouse over object.
    /// </summary>
    Transform RetrieveMouseOverObject()
    {
        // With no main camera no ray is cast, and the selection reports null.
        if (Camera.main)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            // Only colliders on worldLayerMask can be picked, and the first hit along the ray is
            // returned.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, worldLayerMask))
            {
                return hit.transform;
            }
        }

        return null;
    }
}
