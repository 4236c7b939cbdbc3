/*
 * Links C# networking and UI code to Lua scripts run by an SLua LuaSvr. The constructor starts the
 * server and installs a loader that reads scripts from text assets. When initialization completes,
 * the script "main" runs, the Net, UI, Event and Space3D tables are cached, and the complete
 * callback fires. The Receive and NetError methods only enqueue data, and Update later passes it
 * to Lua. The cached tables are null until InitComplete runs, so Update and the UI, Space and
 * event calls need it to have finished first.
 */
using UnityEngine;
using System.Collections;
using SLua;
using System.Collections.Generic;
using System.IO;
using System;
public class SLuaMoudule
{
    LuaSvr _luaSvr;
    System.Action _completeHandler;

    LuaTable net;
    LuaTable ui;
    LuaTable evt;
    LuaTable space3D;

    Queue<string> _listReceive = new Queue<string>();
    Queue<int> _listState = new Queue<int>();
    Queue<string> _listSocketError = new Queue<string>();
    Queue<string> _listPvpSocket = new Queue<string>();
    Queue<string> _listError = new Queue<string>();

    public SLuaMoudule(System.Action<int> tick, System.Action complete)
    {
        _completeHandler = complete;
        _luaSvr = new LuaSvr();
        
        _luaSvr.init(tick, InitComplete, LuaSvrFlag.LSF_EXTLIB);
        LuaSvr.mainState.loaderDelegate = LuaFileLoader;
    }
     
    /// <summary>
    /// Drops any directory from the requested name and loads "&lt;name&gt;.bytes" from the "Lua"
    /// group, returning null when no asset is found.
    /// </summary>
    private byte[] LuaFileLoader(string fn)
    {
        TextAsset text = LoadTools.LoadTextAsset("Lua", Path.GetFileName(fn) + ".bytes");
        if (text == null) return null;
        return text.bytes;
    }
     

    /// <summary>
    /// Each call passes at most one item from each queue to its Net function, so a backlog drains
    /// over several calls.
    /// </summary>
    public void Update()
    {
        if (_listReceive.Count > 0)
            net.invoke("ReceiveSocket", _listReceive.Dequeue());

        if (_listState.Count > 0) 
            net.invoke("SocketStateChanged", _listState.Dequeue());

        // NetError always enqueues an error and its send data together, so the two dequeues here
        // stay paired.
        if (_listError.Count > 0)
            net.invoke("Error", _listError.Dequeue(), _listError.Dequeue());

        if (_listSocketError.Count > 0)
            net.invoke("SocketError", _listSocketError.Dequeue());
        if (_listPvpSocket.Count > 0)
            net.invoke("ReceivePvpSocket", _listPvpSocket.Dequeue());
    }
     
    /// <summary>
    /// The scripts must run through start("main") before the global tables it reads exist.
    /// </summary>
    void InitComplete()
    {
        _luaSvr.start("main");
        net = LuaSvr.mainState.getTable("Net");
        ui = LuaSvr.mainState.getTable("UI");
        evt = LuaSvr.mainState.getTable("Event");
        space3D = LuaSvr.mainState.getTable("Space3D");

        if (_completeHandler != null) _completeHandler();
    }

    public void UIStart(LuaTable luaTable)
    {
        ui.invoke("StartUI", luaTable);
    }
    public void UIHide()
    {
        ui.invoke("UIHide");
    }

    public void SpaceStart(LuaTable luaTable)
    {
        space3D.invoke("StartSpace", luaTable);
    }

    internal void ReceiveFromPvpSocket(string s)
    {
        _listPvpSocket.Enqueue(s);
    }

    internal void ReceiveFromSocket(string s)
    {
        _listReceive.Enqueue(s);
    }
    internal void ReceiveFromSocketState(int s)
    {
        _listState.Enqueue(s);
    }
    internal void ReceiveFromSocketError(string v)
    {
        _listSocketError.Enqueue(v);
    }

    /// <summary>
    /// The error goes in first and the send data second, matching the order Update dequeues them.
    /// </summary>
    internal void NetError(string error, string sendData)
    {
        _listError.Enqueue(error);
        _listError.Enqueue(sendData);
    }

    internal void SendEvent(string type, string name)
    {
        evt.invoke("Call", type, name);
    }
}
