using UnityEngine;

public class MessageFactory : MonoBehaviour {

    public static MessageFactory Instance;

    //Message prefabs and their indexes
    public Transform[] Prefabs;
    /*
     * 0 = Info Message Icon
     * 1 = Damage Message Icon
     */


    // Use this for initialization
    void Start()
    {
        Instance = this;
    }
    /// <summary>
    /// Needs Instance, so it must run after this component's Start. The icon stays on its parent at
    /// local zero and is removed two seconds later.
    /// </summary>
    public static Transform CreateInfoMessageIcon(Transform parent)
    {
        //https://docs.unity3d.com/ScriptReference/Object.Destroy.html
        Transform icon = NetworkTransformFactory.SpawnPrefab(Instance.Prefabs[0]); //0 is the info message icon
        icon.SetParent(parent);
        icon.localPosition = Vector3.zero;
        Destroy(icon.gameObject, 2f);
        return icon;
    }

    public static Transform CreateDamageMessage(Transform parent, DamageInfo dmg)
    {
        Transform icon = NetworkTransformFactory.SpawnPrefab(Instance.Prefabs[1]); //1 is the damage message icon
        //get the actual combat text 
        Transform combatText = icon.GetChild(0);
        //assign this value of the text mesh to the dmg.Amount
        combatText.GetComponent<TextMesh>().text = dmg.Amount.ToString();
        icon.position = parent.position;
        // The marker is placed at the parent's position but then re-parented to the shared temp
        // holder. It stays where it was hit rather than following the target, and is removed after
        // one second.
        icon.SetParent(EnvironmentController.Instance.temp);
        Destroy(icon.gameObject, 1f);
        return icon;
    }
}
