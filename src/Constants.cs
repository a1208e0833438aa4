using UnityEngine;

public class Constants {

    public static bool BeginPressed;
    public static bool isGameOver;
    public static bool LevelFail;
    public static bool MenuFromPause;

    /// <summary>
    /// The absolute difference of two angles in degrees, across the 0/360 wrap: 359 and 1 are 2 apart.
    /// </summary>
    public static float AngleDiff(float a, float b)
    {
        float diff = Mathf.Abs(a - b) % 360f;
        return diff > 180f ? 360f - diff : diff;
    }
}
