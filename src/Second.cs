/*
 * A ScriptableObject asset holding three integer fields, x, y and z.
 */
using System;
using UnityEngine;

[Serializable]
public class Second : ScriptableObject
{
    public int x;

    public int y;

    public int z;
}
