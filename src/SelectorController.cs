/*
 * Shows the name of the object the mouse clicks and makes it the main player's target, listening
 * to MouseController.OnSelected only while enabled and sending each change through the main
 * player's client update.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selector controller.
/// </summary>
public class SelectorController : MonoBehaviour 
{
	/// <summary>
	/// The details text L.
	/// </summary>
	public Text detailsTextL;

	// Use this for initialization
	void Start()
	{
	
	}

	void OnEnable()
	{
	    MouseController.OnSelected += Selected;
	}

	void OnDisable()
	{
	    MouseController.OnSelected -= Selected;
	}

	void Selected(Transform obj)
	{
        bool selectedValue = (obj != null);

        TransformHelper.SetActiveAllChildren(transform, selectedValue);

        // A click that hits nothing gives null, which hides the panel's children, clears the
        // target to an empty id and sends that before returning.
        if (!selectedValue)
        {
            MainPlayerController.MainPlayerControllerComponent.OrganicObjectInfoAggregate.TargetId = string.Empty;
            MainPlayerController.MainPlayerControllerComponent.InvokeClientUpdate();

            return;
        }

		// The adapter is read from the hit transform's parent, not from the hit transform itself.
		OrganicObjectAdapter organicController = obj.parent.GetComponent<OrganicObjectAdapter>();

        detailsTextL.text = organicController.Name;

		MainPlayerController.MainPlayerControllerComponent.OrganicObjectInfoAggregate.TargetId = organicController.OrganicObjectInfoAggregate.Id;
        MainPlayerController.MainPlayerControllerComponent.InvokeClientUpdate();
	}
    
    // Update is called once per frame
    void Update()
	{
        
	}
}
