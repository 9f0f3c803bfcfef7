/*
 * Names five layers with fixed integer values running from 0 to 4.
 */
using UnityEngine;

public enum Layer
{ 
    Board = 0,
    Sources = 1,
    Targets = 2,
    Filters = 3,
    Beams = 4
}
