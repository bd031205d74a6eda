using UnityEngine;

public class ArmorFactory : MonoBehaviour
{
    public static ArmorFactory Instance;
    public Transform[] Hands;
    public Transform[] Feets;
    public Transform[] Chests;
    public Transform[] Heads;
    public Transform[] Shoulders;
    public Transform[] Capes;
    public Transform[] LeftHands;
    public Transform[] RightHands;

    // Use this for initialization
    void Start()
    {
        // Instance is set in Start, so other scripts calling through it before Start has run will
        // see null.
        Instance = this;
    }

    /// <summary>
    /// The index picks the slot: 0 hand, 1 feet, 2 chest, 3 head, 4 shoulders, 5 cape, 6 left hand,
    /// 7 right hand. The id indexes that slot's prefab array and must be in range for it.
    /// </summary>
    public Transform CreateArmorPiece(Transform parent, int index, int id)
    {
        Transform armor = null;

        switch (index)
        {
            case 0: armor = CreateHand(id);
                break;
            case 1: armor = CreateFeet(id);
                break;
            case 2: armor = CreateChest(id);
                break;
            case 3: armor = CreateHead(id);
                break;
            case 4: armor = CreateShoulders(id);
                break;
            case 5: armor = CreateCape(id);
                break;
            case 6: armor = CreateLeftHand(id);
                break;
            case 7: armor = CreateRightHand(id);
                break;
        }
        // An index outside 0 to 7 leaves armor null, so the call fails here.
        armor.SetParent(parent);
        // The piece is reset to sit exactly on the parent's origin, with unit scale and no
        // rotation, whatever the prefab carried.
        armor.localPosition = Vector3.zero;
        armor.localScale = Vector3.one;
        armor.localRotation = Quaternion.Euler(Vector3.zero);
        return armor;
    }

    Transform CreateHand(int index)
    {
        Transform hand = Instantiate(Hands[index]);
        return hand;
    }

    Transform CreateFeet(int index)
    {
        Transform feet = Instantiate(Feets[index]);
        return feet;
    }
    Transform CreateChest(int index)
    {
        Transform chest = Instantiate(Chests[index]);
        return chest;
    }
    Transform CreateHead(int index)
    {
        Transform head = Instantiate(Heads[index]);
        return head;
    }
    Transform CreateShoulders(int index)
    {
        Transform shoulders = Instantiate(Shoulders[index]);
        return shoulders;
    }
    Transform CreateCape(int index)
    {
        Transform cape = Instantiate(Capes[index]);
        return cape;
    }
    Transform CreateLeftHand(int index)
    {
        Transform leftHand = Instantiate(LeftHands[index]);
        return leftHand;
    }
    Transform CreateRightHand(int index)
    {
        Transform rightHand = Instantiate(RightHands[index]);
        return rightHand;
    }
}
