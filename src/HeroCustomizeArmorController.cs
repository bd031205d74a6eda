using UnityEngine;
using EasyNetwork.Framework;

/// <summary>
/// HeroCustomize armor controller.
/// </summary>
public class HeroCustomizeArmorController : MonoBehaviour
{
    /// <summary>
    /// The name of the property.
    /// </summary>
    public string PropertyName;
    /// <summary>
    /// The current value of the property.
    /// </summary>
    public int PropertyValue;
    /// <summary>
    /// The max equipment.
    /// </summary>
    public int MaxEquipment = 2; // total number of items

    void OnEnable()
    {
        // Each enable restarts at index 0. Nothing is sent until Left or Right is pressed.
        PropertyValue = 0;
    }

    /// <summary>
    /// Left event.
    /// </summary>
    public void Left()
    {
        PropertyValue--;

        ApplyChanges();
    }

    /// <summary>
    /// Right event.
    /// </summary>
    public void Right()
    {
        PropertyValue++;

        ApplyChanges();
    }

    /// <summary>
    /// Apply updates to the data.
    /// </summary>
    void ApplyChanges()
    {
        // The wrap runs before sending, so the property only ever carries 0 to MaxEquipment - 1.
        PropertyValueRollbackCheck();
        ApplyPropertyChange();
    }

    /// <summary>
    /// Make sure PropertyValue does not exceed its limits.
    /// </summary>
    void PropertyValueRollbackCheck()
    {
        if(PropertyValue < 0)
        {
            // The value wraps around. With MaxEquipment 2, Left from 0 gives 1 and Right from 1
            // gives 0.
            PropertyValue = (MaxEquipment - 1);
        }
        else if(PropertyValue >= MaxEquipment)
        {
            PropertyValue = 0;
        }
    }

    /// <summary>
    /// Updates the data.
    /// </summary>
    void ApplyPropertyChange()
    {
        EZNetwork.SetProperty(PropertyName, PropertyValue);
    }
}
