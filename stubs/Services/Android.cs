// Stand-in for the Android activity behind UnityPlayer.currentActivity, with the store's update
// check, sign-in and billing. It answers the way the activity does, by sending messages to the
// objects that hold the callbacks. Payments answer unpaid unless a test's own call sets Paid.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { AndroidActivity.Call(methodName, args); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() { return new T(); }
    }

    public static class AndroidActivity
    {
        /// <summary>Whether the store says the full version is paid for; only a test sets it.</summary>
        public static bool Paid;
        /// <summary>The account the sign-in answers with.</summary>
        public static string UserName = "player";
        public static readonly List<string> Calls = new List<string>();
        static int requests;

        internal static void Reset() { Paid = false; UserName = "player"; Calls.Clear(); }

        internal static void Call(string method, object[] args)
        {
            Calls.Add(method);
            switch (method)
            {
                case "HWSignIn":
                    Answer("MgrData", "HWSignIn", "true");
                    Answer("MgrData", "HWUserName", UserName);
                    break;
                case "HWPay":
                    if (Paid)
                    {
                        Answer("App", "HWRequestId", "request-" + ++requests);
                        Answer("App", "HWretCode", "0");
                    }
                    Answer("MgrUnlock", "PaySuccess", Paid ? "true" : "false");
                    break;
                case "HWCheckPay":
                    Answer("MgrUnlock", "CheckPayResultInfo", Paid ? "true" : "false");
                    break;
            }
        }

        static void Answer(string objectName, string method, string value)
        {
            GameObject go = GameObject.Find(objectName);
            if (go != null) go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
