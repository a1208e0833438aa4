using UnityEngine;

/// <summary>
/// A patrol point. ArrivePointAnim is the gait of the leg that leads here, PlayAnimation what the
/// NPC does on arrival, and stayTime how long it stays.
/// </summary>
public class Point : MonoBehaviour {

    public enum Transition { STAND, RUN, SNEAK, CAUTIOUSWALK, CLIMBING, CROUCHWALK }

    public enum Anim { DOTHING, WARNING, ANGRYMODE, WAVE, POINT, TALK, SHRUG, HITTOFACE, BEINGSTRANGLED, HITFROMFRONT, HOSTAGE, DUCK, CONVERSATION, SCARED, STAB, STRANGLE }

    public float stayTime;
    public Transition ArrivePointAnim;
    public Anim PlayAnimation;
}
