/*
 * Exposes a static SDK facade to Lua. Each request method stores the caller's callbacks in static
 * fields and forwards the call to sdk. The On* instance methods, hidden from Lua, receive the
 * SDK's string results, run the pending callback once and then clear it. Start creates sdk, so the
 * static calls need this component to have started first. A second request of the same kind before
 * a result arrives replaces the earlier callbacks.
 */
using UnityEngine;

namespace LorroDex
{
    [SLua.CustomLuaClass]
    public class SdkTool : MonoBehaviour
    {
        /// <summary>
        /// Assigned only in Start and null before then.
        /// </summary>
        public static SdkBase sdk;

        static System.Action initCallback;
        static System.Action loginSuccussCallback;
        static System.Action loginFailCallback;
        static System.Action logoutCallback;
        static System.Action<string> buyCallback;
        static System.Action<string> buyFailCallback;
        static string accout = string.Empty;//玩家登录账号
        /// <summary>
        /// Becomes true in the same step that creates sdk, so it reports whether the static calls
        /// can reach an SDK.
        /// </summary>
        public static bool isActive = false;
        static string deviceToken = string.Empty;

        void Start()
        {
            sdk = new SDKForAndroid();
            isActive = true;
        }

        public static void InitSDK(System.Action callback)
        {
            Debug.Log("** InitSDK");
            initCallback = callback;
            sdk.initSDK();
        }

        /// <summary>
        /// Both callbacks stay pending until OnLoginComplete or OnLoginFail runs, and each of those
        /// clears both.
        /// </summary>
        public static void InitLogin(System.Action loginSuccuss, System.Action loginFail)
        {
            Debug.Log("** InitLogin");
            loginSuccussCallback = loginSuccuss;
            loginFailCallback = loginFail;
            sdk.Login();
        }

        public static void InitLogout(System.Action logout)
        {
            logoutCallback = logout;
            sdk.Logout();
        }

        /// <summary>
        /// A success clears only the buy callback and a failure clears only the fail callback.
        /// After a success, the fail callback stays set until the next Buy replaces it.
        /// </summary>
        public static void Buy(string id, System.Action<string> buy, System.Action<string> buyFail)
        {
            buyCallback = buy;
            buyFailCallback = buyFail;
            sdk.Buy(id);
        }

        public static void LogInfo(string info)
        {
            sdk.LogInfo(info);
        }

        /// <summary>
        /// Returns an empty string until OnLoginComplete stores the uuid it receives.
        /// </summary>
        public static string GetUserId()
        {
            return accout;
        }

        public static string GetDeviceToken()
        {
            return deviceToken;
        }

        public static void Rating()
        {
            sdk.Rating();
        }

        public static void CustomerService()
        {
            sdk.CustomerService();
        }

        /// <summary>
        /// Stores the uuid as the account before running the success callback, so GetUserId already
        /// returns it inside that callback.
        /// </summary>
        [SLua.DoNotToLua]
        public void OnLoginComplete(string uuid)
        {
            accout = uuid;
            if(loginSuccussCallback != null)
            {
                loginSuccussCallback();
            }
            loginSuccussCallback = null;
            loginFailCallback = null;
        }

        [SLua.DoNotToLua]
        public void OnInitSuccuss(string message)
        {
            if (initCallback != null)
            {
                initCallback();
            }
            initCallback = null;
        }

        [SLua.DoNotToLua]
        public void OnLoginFail(string message)
        {
            if (loginFailCallback != null)
            {
                loginFailCallback();
            }
            loginSuccussCallback = null;
            loginFailCallback = null;
        }

        [SLua.DoNotToLua]
        public void OnLogout(string info)
        {
            if (logoutCallback != null)
            {
                logoutCallback();
            }
            logoutCallback = null;
        }

        /// <summary>
        /// The info string goes unchanged to the buy callback.
        /// </summary>
        [SLua.DoNotToLua]
        public void OnPaySuccess(string info)
        {
            Debug.Log("** OnBuy:" + info);
            if (buyCallback != null)
            {
                buyCallback(info);
            }
            buyCallback = null;
        }

        [SLua.DoNotToLua]
        public void OnPayFail(string info)
        {
            Debug.Log("** OnPayFail:" + info);
            if (buyFailCallback != null)
            {
                buyFailCallback(info);
            }
            buyFailCallback = null;
        }

        [SLua.DoNotToLua]
        public void OnPayCancel(string info)
        {

        }

        /// <summary>
        /// GetDeviceToken returns an empty string until this has been called.
        /// </summary>
        [SLua.DoNotToLua]
        public void OnSetDeviceToken(string info)
        {
            deviceToken = info;
        }

        public static void Quit()
        {
            Application.Quit();
        }
    }
}
