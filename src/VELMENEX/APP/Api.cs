/*
 * Static helpers that forward quit, toast and channel requests to the Java class tj.APP.ExApi
 * through Unity's Android bridge, creating a fresh AndroidJavaClass on each call.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace VELMENEX.APP
{
    public class Api
    {
        public static void Quit()
        {
            AndroidJavaClass tjApp = new AndroidJavaClass("tj.APP.ExApi");
            tjApp.CallStatic("Quit");
        }

        public static void ShowToast(string text)
        {
            AndroidJavaClass tjApp = new AndroidJavaClass("tj.APP.ExApi");
            tjApp.CallStatic("ShowToast", text);
        }

        public static string channel
        {
            get
            {
                RuntimePlatform p = Application.platform;
                // Only Android asks the Java side for the channel; every other platform, the
                // editor included, gets the fixed fallback string below.
                if (p == RuntimePlatform.Android)
                {
                    AndroidJavaClass tjApp = new AndroidJavaClass("tj.APP.ExApi");
                    return tjApp.CallStatic<string>("Channel");
                }
                
                return "oppo";
            }
        }

    }

}
