// Stand-in for LeanTween, the tweening plug-in, not its own code: scale tweens only, ticked by the
// frame loop from a hidden object, as the plug-in runs its tweens.
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal Vector3 from, to;
    internal float time, elapsed;
    internal bool pingPong;

    /// <summary>Goes back and forth between the start and the target until cancelled.</summary>
    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    readonly List<LTDescr> tweens = new List<LTDescr>();

    /// <summary>From the object's localScale now to the target over time seconds of game time.</summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LeanTween runner = FindObjectOfType<LeanTween>() ?? new GameObject("~LeanTween").AddComponent<LeanTween>();
        LTDescr tween = new LTDescr { target = gameObject, from = gameObject.transform.localScale, to = to, time = time };
        runner.tweens.Add(tween);
        return tween;
    }

    public static void cancel(GameObject gameObject)
    {
        LeanTween runner = FindObjectOfType<LeanTween>();
        if (runner != null)
            runner.tweens.RemoveAll(t => t.target == gameObject);
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            tween.elapsed += Time.deltaTime;
            float t = tween.elapsed / tween.time;
            if (tween.pingPong)
            {
                t %= 2f;
                t = t > 1f ? 2f - t : t;
            }
            else if (t >= 1f)
            {
                t = 1f;
                tweens.Remove(tween);
            }
            tween.target.transform.localScale = tween.from + (tween.to - tween.from) * t;
        }
    }
}
