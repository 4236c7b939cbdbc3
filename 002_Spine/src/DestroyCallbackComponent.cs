/*
 * Runs the action given to SetCall once when this component is destroyed; a later SetCall replaces
 * the earlier one.
 */
using UnityEngine;
using SLua;
using System;
[CustomLuaClass]
public class DestroyCallbackComponent : MonoBehaviour {

    System.Action _action = null;

    public void SetCall(System.Action action)
    {
        _action = action;

    }
    void OnDestroy()
    {
        if(_action != null)
        {
            _action();
            _action = null;
        }
    }

}
