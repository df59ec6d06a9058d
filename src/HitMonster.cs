using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hammer's script: keeps the hammer's energy in GlobalVars.hammerEnergy and, while the hero
/// swings, hands a chest it touches the hit.
/// </summary>
public class HitMonster : MonoBehaviour
{
    public float damage = 10;
    public float maxEnergy = 100;

    private bool emit;
    private List<SundukAnimation> chests = new List<SundukAnimation>();

    void Start()
    {
        GlobalVars.hammerEnergy = maxEnergy;
        // Hidden until the hero's walk-in is over.
        renderer.enabled = false;
    }

    void SetVisible()
    {
        renderer.enabled = true;
    }

    void SetEmit(bool flag)
    {
        // A swing begins: each chest the hammer touches takes the hit.
        if (flag && !emit)
            foreach (var chest in chests)
                chest.Hit(transform.position);
        emit = flag;
    }

    void OnTriggerEnter(Collider col)
    {
        var chest = col.GetComponent<SundukAnimation>();
        if (!chest)
            return;
        chests.Add(chest);
        if (emit)
            chest.Hit(transform.position);
    }

    void OnTriggerExit(Collider col)
    {
        chests.Remove(col.GetComponent<SundukAnimation>());
    }

    void AddEnergy(float amount)
    {
        GlobalVars.hammerEnergy = Mathf.Min(maxEnergy, GlobalVars.hammerEnergy + amount);
    }

    void RestEnergy(int amount)
    {
        GlobalVars.hammerEnergy = Mathf.Max(0, GlobalVars.hammerEnergy - amount);
    }

    void Restart()
    {
        GlobalVars.hammerEnergy = maxEnergy;
    }
}
