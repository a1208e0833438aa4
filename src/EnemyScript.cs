using UnityEngine;

/// <summary>
/// An enemy's health. A non-civilian counts itself into LMC.g_enemyUnitsRemaining when it starts,
/// and out when its health first falls to 0 or below.
/// </summary>
public class EnemyScript : MonoBehaviour {

    public float currentHealth = 100;
    public bool isCivilian;

    public bool IsAlive {
        get { return currentHealth > 0; }
    }

    void Start () {
        if(!isCivilian)
            LMC.g_enemyUnitsRemaining++;
    }

    public void setDamage(float damage, Vector3 hitPoint)
    {
        bool wasAlive = IsAlive;
        currentHealth -= damage;
        if(wasAlive && !IsAlive && !isCivilian)
            LMC.g_enemyUnitsRemaining--;
    }
}
