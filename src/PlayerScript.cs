using UnityEngine;

public class PlayerScript : MonoBehaviour {

    public float playerCurrentHealth = 100;

    public void DamageHealth(float damage)
    {
        playerCurrentHealth -= damage;
    }
}
