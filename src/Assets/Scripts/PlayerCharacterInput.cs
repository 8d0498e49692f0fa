using FishNet.Object;
using UnityEngine;

public class PlayerCharacterInput : NetworkBehaviour
{
    public Character character;

    // Update is called once per frame
    public void Update()
    {
        //Dont evaluate for non-owners
        if (!IsOwner) return;
        //Get horizontal input
        var h = Input.GetAxisRaw("Horizontal");
        var v = Input.GetAxisRaw("Vertical");

        var mv = new Vector3(h, v, 0);
        mv.Normalize();
        
        
        //Normalize it along with the input manager giving every key a sensitivity

        character.MoveCharacter(mv * Time.deltaTime);
        //Move the character
    }
}
