/*
 * Wraps the Android login SDK through JNI. Awake stores the current Unity activity and an SDK
 * instance in static fields, and IsLoggedIn and Login rely on those fields, so they must not be
 * called before Awake has run. Login installs a C# listener that stands in for the Java callback
 * interface, and a successful authorization raises OnLoggedInOk.
 */
using UnityEngine;
using System;
public class Odnoklassniki : MonoBehaviour
{
    public static Odnoklassniki instance;
    private string APP_ID = "YOUR_APP_ID";
    private string APP_PUBLIC_KEY = "YOUR_APP_PUBLIC_KEY";
    private string APP_SECRET_KEY = "YOUR_APP_SECRET_KEY";
    private static AndroidJavaObject ok_obj;
    private static AndroidJavaObject mActivity;
    public static Action OnLoggedInOk;

    void Awake()
    {
        // Attach the main thread to the VM before using any JNI calls
        AndroidJNI.AttachCurrentThread();

        AndroidJavaClass jc = new AndroidJavaClass("ru.ok.android.sdk.Odnoklassniki");
        AndroidJavaClass jc2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mActivity = jc2.GetStatic<AndroidJavaObject>("currentActivity");
        // The app id, the secret key and the public key are passed to createInstance in that
        // order.
        ok_obj = jc.CallStatic<AndroidJavaObject>("createInstance", mActivity, APP_ID, APP_SECRET_KEY, APP_PUBLIC_KEY);
    }

    public static bool IsLoggedIn()
    {
        return ok_obj.Call<bool>("hasAccessToken");
    }

    public static void Login()
    {
        ok_obj.Call("setTokenRequestListener", new OkTokenRequestListener());
        ok_obj.Call("requestAuthorization", mActivity);
    }

    /// <summary>
    /// Implements the Java listener interface; the SDK calls these methods by their names.
    /// </summary>
    internal class OkTokenRequestListener : AndroidJavaProxy
    {
        internal OkTokenRequestListener()
            : base("ru.ok.android.sdk.OkTokenRequestListener")
        {
        }

        public void onSuccess(string token)
        {
            Odnoklassniki.IsLoggedIn();
            // Subscribers are raised only on success; errors and cancels are only logged.
            if (OnLoggedInOk != null)
                OnLoggedInOk();
        }

        public void onError()
        {
            Debug.LogWarning("############## onError = ");
        }

        public void onCancel()
        {
            Debug.LogWarning("############## onCancel = ");
        }
    }
}
