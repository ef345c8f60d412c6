/*
 * Lists four states, from sleep to chase, that a beast can take.
 */
using UnityEngine;

public enum BeastState
{
    sleep,
    walk,
    idle,
    chase
}
