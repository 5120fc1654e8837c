/*
 * Holds the parameterless void delegate type used for Timer's per-second callback.
 */
using UnityEngine;

public class Callback
{
    public delegate void Simple();
}
