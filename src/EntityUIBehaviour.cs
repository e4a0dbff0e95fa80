using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health of the local player, shown on its health bar. Health and death run on the player's own client.
/// </summary>
public class EntityUIBehaviour : MonoBehaviour
{
    [SerializeField] private Slider healthBar;

    /// <summary>
    /// Start with full health.
    /// </summary>
    private void Start()
    {
        healthBar.value = healthBar.maxValue;
    }

    /// <summary>
    /// Lower health and show it. At zero health the player dies and comes back at the spawn with full health.
    /// </summary>
    /// <param name="damage">The amount of damage dealt to the player.</param>
    public void damageHealth(int damage)
    {
        healthBar.value -= damage;
        if (healthBar.value <= 0.0f)
        {
            transform.position = GameObject.Find("PlayerSpawn").transform.position;
            healthBar.value = healthBar.maxValue;
        }
    }
}
