using UnityEngine;

/// <summary>
/// The shield's script: a hit takes the shield's own energy first, then the hero's health, which it
/// keeps in GlobalVars.health.
/// </summary>
public class ShieldManager : MonoBehaviour
{
    public float maxHealth = 100;
    public float maxEnergy = 50;

    private float energy;

    void Start()
    {
        Restart();
        // Hidden until the hero's walk-in is over.
        renderer.enabled = false;
    }

    void SetVisible()
    {
        renderer.enabled = true;
    }

    void RestEnergy(int amount)
    {
        var rest = amount - energy;
        energy = Mathf.Max(0, energy - amount);
        if (rest > 0)
            GlobalVars.health = Mathf.Max(0, GlobalVars.health - rest);
    }

    void AddHealth(float amount)
    {
        GlobalVars.health = Mathf.Min(maxHealth, GlobalVars.health + amount);
    }

    void AddShield(float amount)
    {
        energy = Mathf.Min(maxEnergy, energy + amount);
    }

    void Restart()
    {
        GlobalVars.health = maxHealth;
        energy = maxEnergy;
    }
}
