/*
 * Chooses the app-wide language index at Awake and keeps it in the static LanguageID, which
 * DownloadRetryWindows reads to pick a web link. In test mode TestLanguageID is used as is;
 * otherwise, while OneLoad is false, the system language name decides between 1 and 0.
 */
using UnityEngine;

using UnityEngine.UI;
using System;

namespace TarotAR
{
    public class GlobalSetting : MonoBehaviour
    {

        public static bool OneLoad;
        /// <summary>
        /// Static, so the value is shared by all instances and outlives any one of them.
        /// </summary>
        public static int LanguageID = 0;
        public Text TestText;
        public bool TestMode;
        public int TestLanguageID;


        private void Awake()
        {
            if (TestMode == false)
            {
                // When OneLoad is true, LanguageID keeps its current static value.
                if (OneLoad == false)
                {
                    // Any name containing "Chinese" gives 1, for example "Chinese" on Android or
                    // the enum name "ChineseSimplified"; every other language gives 0.
                    if (GetSystemLanguage().IndexOf("Chinese") != -1)
                    {
                        LanguageID = 1;
                        TestText.text = GetSystemLanguage();
                    }
                    else
                    {
                        LanguageID = 0;
                        TestText.text = GetSystemLanguage();
                    }
                }
            }
            else
            {
                LanguageID = TestLanguageID;
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        public static string GetSystemLanguage()
        {
            string currSystemLanguage;
            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android, the Java default Locale's language is displayed in US English, so a
                // Chinese locale yields "Chinese" rather than a localized name.
                AndroidJavaClass javaClass = new AndroidJavaClass("java/util/Locale");
                AndroidJavaObject kLocale = javaClass.CallStatic<AndroidJavaObject>("getDefault");
                AndroidJavaObject US = javaClass.GetStatic<AndroidJavaObject>("US");
                currSystemLanguage = kLocale.Call<String>("getDisplayLanguage", US);
            }
            else
            {//default to device language
                currSystemLanguage = Application.systemLanguage.ToString();
            }
            return currSystemLanguage;
        }


    }
}
