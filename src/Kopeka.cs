/*
 * Serializable enum of Kopeka kinds, numbered in declaration order from Kopek1 at zero.
 */
using System;
using UnityEngine;

[Serializable]
public enum Kopeka
{
    Kopek1,
    Kopek2,
    Kopek3,
    Kopek4,
    Kopek5,
    KopekBig,
}
