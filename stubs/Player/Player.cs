// The engine's part for a run of the game on this machine: the asset store points at the game's
// assets and at this folder's (the Lua script "main"), the first scene holds the root canvas and
// the boot object, the stand-in game server listens at GameConfig.ServerIP, and frames run at
// 30 a second until the script quits or 600 frames have passed. The log shows what happens.
using System;
using System.IO;
using Stubs;
using UnityEngine;

static class Player
{
    static int Main()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.csproj"))) root = Path.GetDirectoryName(root);
        Host.Reset();
        Host.AddAssetFolder(Path.Combine(root, "002_Spine", "Assets"));
        Host.AddAssetFolder(Path.Combine(root, "stubs", "Player", "Assets"));

        Host.Load(() =>
        {
            GameObject rootUI = new GameObject("RootUI");
            rootUI.AddComponent<Canvas>();
            new GameObject("AppBoot").AddComponent<AppBoot>().RootUI = rootUI;
        });

        GameServer server = null;
        try { server = new GameServer(int.Parse(GameConfig.ServerIP.Split(':')[1])); }
        catch (Exception e) { Console.WriteLine("game server not started: " + e.Message); }

        int frame = 0;
        while (frame < 600 && !Host.QuitRequested)
        {
            Host.Step(1f / 30f);
            frame++;
            System.Threading.Thread.Sleep(5);
        }
        Console.WriteLine(Host.QuitRequested ? "quit by the script at frame " + frame : "stopped after " + frame + " frames");
        SocketHelper.GetInstance().Close();
        if (server != null) server.Dispose();
        return Host.Exceptions.Count == 0 ? 0 : 1;
    }
}
