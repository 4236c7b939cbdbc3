// Stand-in for the game's Android side (Java): the player class com.unity3d.player.UnityPlayer,
// whose currentActivity is the game's activity holding the SDK, and android.widget.Toast. The
// activity answers the SDK calls as the SDK would, with UnityPlayer.UnitySendMessage to the
// "SdkTool" object: sign-in gives an account id, init a device token; billing always answers
// unpaid (OnPayFail). Both classes are registered with the Java bridge once, when the assembly loads.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace com.unity3d.player
{
    public sealed class UnityPlayer
    {
        public UnityPlayerActivity currentActivity = new UnityPlayerActivity();

#pragma warning disable CA2255 // the game's assembly is what the application runs
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Install()
        {
            Host.RegisterJavaClass("com.unity3d.player.UnityPlayer", new UnityPlayer());
            Host.RegisterJavaClass("android.widget.Toast", typeof(android.widget.Toast));
        }

        public static void UnitySendMessage(string gameObject, string method, string message)
        {
            GameObject go = GameObject.Find(gameObject);
            if (go != null)
                go.SendMessage(method, message);
        }
    }

    public sealed class UnityPlayerActivity
    {
        const string Receiver = "SdkTool";
        const string Account = "10001";

        static void Answer(string method, string message) { UnityPlayer.UnitySendMessage(Receiver, method, message); }

        public void Init()
        {
            Answer("OnSetDeviceToken", "device-" + Account);
            Answer("OnInitSuccuss", "");
        }

        public void Login() { Answer("OnLoginComplete", Account); }

        public void GuestLogin() { Answer("OnLoginComplete", "guest-" + Account); }

        public void Logout() { Answer("OnLogout", Account); }

        public void Pay(string goodsId) { Answer("OnPayFail", goodsId); }

        public void Log(string info) { Debug.Log("[sdk] " + info); }

        public void Rating() { Debug.Log("[sdk] rating page"); }

        public void CustomerService() { Debug.Log("[sdk] customer service page"); }

        public void ShowToolBar() { Debug.Log("[sdk] tool bar"); }

        public object getApplicationContext() { return this; }

        public void runOnUiThread(AndroidJavaRunnable action) { action(); }
    }
}

namespace android.widget
{
    public sealed class Toast
    {
        public static int LENGTH_SHORT = 0;

        string text;

        public static Toast makeText(object context, string text, int duration) { return new Toast { text = text }; }

        public void show() { Debug.Log("[toast] " + text); }
    }
}
