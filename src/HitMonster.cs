using UnityEngine;

/// <summary>
/// The hammer's script.
/// </summary>
public class HitMonster : MonoBehaviour
{
    public float damage = 10;
}
