/*
 * Serializable enum of the enemy kinds; each value is its declaration position, starting at zero.
 */
using System;
using UnityEngine;

[Serializable]
public enum Enemy
{
    Enemy1,
    Enemy2,
    Enemy3,
    Enemy4,
    Dragon1,
    Dragon2,
    Dragon3,
    Dragon4,
    Boss2,
    DragonBoss,
    DragonBoss2,
    HugeDragonBoss,
    Boss3,
    BossNormal,
    DragonBoss3,
}
