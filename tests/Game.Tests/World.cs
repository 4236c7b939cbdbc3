using System.IO;
using UnityEngine;

/// <summary>
/// A fresh engine world for a test, with the game's assets folder in the asset store.
/// </summary>
public static class World
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        string dir = System.AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static void Reset()
    {
        Host.Reset();
        // The game keeps one server connection; the last test's ends with its world.
        SocketHelper.GetInstance().Close();
        Host.AddAssetFolder(Path.Combine(Root, "002_Spine", "Assets"));
    }
}
