/*
 * Numbers four directions clockwise from Up as one to four; Undefined is zero.
 */
using UnityEngine;

public enum Directions
{
    Undefined = 0,
    Up = 1,
    Right = 2,
    Down = 3,
    Left = 4,
    FirstDirection = 1,
    LastDirection = 4,
    DirectionCount = 4,
    DirectionTypeCount = 5
};
