/*
 * Names four corner quarters: top or bottom, each split left and right.
 */
using UnityEngine;

public enum Segment
{
    topLeft,
    topRight,
    botLeft,
    botRight
}
