using UnityEngine;

public class ChestAttic : MonoBehaviour
{
    public bool isChestOnFloorDoor = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter(Collider other)
    {
        // Matches by object name, so renaming the floor door collider stops this flag from ever
        // changing.
        if(other.gameObject.name == "FloorDoorCollider")
        {
            Debug.Log("Chest IS on FloorDoor");
            isChestOnFloorDoor = true;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // Exit uses the same name check as enter, so the flag clears only when leaving that
        // collider.
        if (other.gameObject.name == "FloorDoorCollider")
        {
            Debug.Log("Chest IS NOT on FloorDoor");
            isChestOnFloorDoor = false;
        }
    }
}
