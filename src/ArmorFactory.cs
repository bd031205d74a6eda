/*
 * Turns an equipment slot number and a prefab number into a new armor instance attached to a
 * parent. The scene component publishes itself through the static Instance in Start.
 * CreateArmorPiece then picks one of eight prefab arrays by slot, clones the chosen prefab and
 * snaps it to the parent's origin.
 */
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
        // Instance stays null until Unity calls Start, so callers must not use it earlier.
        Instance = this;
    }

    public Transform CreateArmorPiece(Transform parent, int index, int id)
    {
        Transform armor = null;

        // Slots map as 0 hands, 1 feet, 2 chest, 3 head, 4 shoulders, 5 cape, 6 left hand and 7
        // right hand. The id must be a valid index into that slot's array.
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
        // Resetting after parenting places the piece exactly at the parent's origin with unit
        // scale and no rotation, whatever the prefab's own transform was.
        armor.SetParent(parent);
        armor.localPosition = Vector3.zero;
        armor.localScale = Vector3.one;
        armor.localRotation = Quaternion.Euler(Vector3.zero);
        return armor;
    }

    Transform CreateHand(int index)
    {
        return Instantiate(Hands[index]);
    }

    Transform CreateFeet(int index)
    {
        return Instantiate(Feets[index]);
    }
    Transform CreateChest(int index)
    {
        return Instantiate(Chests[index]);
    }
    Transform CreateHead(int index)
    {
        return Instantiate(Heads[index]);
    }
    Transform CreateShoulders(int index)
    {
        return Instantiate(Shoulders[index]);
    }
    Transform CreateCape(int index)
    {
        return Instantiate(Capes[index]);
    }
    Transform CreateLeftHand(int index)
    {
        return Instantiate(LeftHands[index]);
    }
    Transform CreateRightHand(int index)
    {
        return Instantiate(RightHands[index]);
    }
}
