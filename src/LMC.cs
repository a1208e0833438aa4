/// <summary>
/// Level state: the living non-civilian enemies, kept by EnemyScript.
/// </summary>
public class LMC {

    public static int g_enemyUnitsRemaining;
}
