// Stand-in for 2D Toolkit's tk2dSprite, a sprite renderer, not its own code: it only keeps its scale.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Vector3 scale = new Vector3(1, 1, 1);
}
