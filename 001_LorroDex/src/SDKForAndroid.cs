/*
 * Routes the game's SDK requests to the Android side. The constructor fetches Unity's current
 * activity once through JNI. Most overrides then invoke a Java method by name on that activity,
 * such as Init, Login, Logout or Pay, and pass along any string argument. SetGameObject, stopSDK
 * and onActionCallback do nothing here. toastText builds its own activity handle to show a short
 * toast.
 */
using UnityEngine;

namespace LorroDex
{
    public class SDKForAndroid : SdkBase
    {

		AndroidJavaClass jc;
		AndroidJavaObject jo;

		/// <summary>
		/// Must run where the Android JNI bridge exists, because every method that calls jo relies
		/// on the activity captured here.
		/// </summary>
		public SDKForAndroid()
		{
			jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");  // 绑定Java方法
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        public override void SetGameObject(string gameObject)
        {
        }
        public override void initSDK()
		{
            jo.Call("Init");
        }
        public override void stopSDK()
        {
        }
        public override void onActionCallback(string message)
        {
        }
        /// <summary>
        /// Android toasts have to be created on the UI thread, so the Java string and the toast are
        /// built inside a runnable posted with runOnUiThread.
        /// </summary>
        public  void toastText(object str)
		{
            AndroidJavaClass UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject UnityActivity = UnityClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
            AndroidJavaObject context = UnityActivity.Call<AndroidJavaObject>("getApplicationContext");
            UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String", str.ToString());
                Toast.CallStatic<AndroidJavaObject>("makeText", context, javaString, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
        }
		public override void Login() {
            jo.Call("Login");
        }

        public override void GuestLogin()
        {
            jo.Call("GuestLogin");
        }

        public override void Logout() {
			jo.Call("Logout");
        }

        public override void ShowToolBar()
        {
            jo.Call("ShowToolBar");
        }

        /// <summary>
        /// The Java method is named Pay, not Buy, and goodsId is its only argument.
        /// </summary>
        public override void Buy(string goodsId)
        {
            //调用安卓方法，传值
            jo.Call("Pay", goodsId);
        }
    
        public override void LogInfo(string info)
        {
            jo.Call("Log", info);

        }

        public override void Rating()
        {
            jo.Call("Rating");
        }

        public override void CustomerService()
        {
            jo.Call("CustomerService");
        }
    }
}
