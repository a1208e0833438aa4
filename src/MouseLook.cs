using UnityEngine;

/// <summary>
/// The player's look and shot. PlayerFire is raised by each shot the NPCs react to.
/// </summary>
public class MouseLook : MonoBehaviour {

    public delegate void FireAction();
    public static event FireAction PlayerFire;

    public void TriggerPanic()
    {
        if(PlayerFire != null)
            PlayerFire();
    }
}
