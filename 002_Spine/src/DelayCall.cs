/*
 * Plain holder for a callback with a time value and string data.
 */
using UnityEngine;
using System;


public class DelayCall
{
    public float time;
    public Action action;
    public string data;
}
