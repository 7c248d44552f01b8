// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject: no Java VM exists, so they answer the
// Java calls the project makes from this machine: java/util/Locale's getDefault (the current culture),
// US, and getDisplayLanguage; UnityPlayer's currentActivity with its package manager, where no other
// app is installed (getLaunchIntentForPackage gives null, and startActivity of null throws as Java
// does). Any other call throws.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        object value;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className.Replace('.', '/');
        }

        static AndroidJavaObject Wrap(string className, object value)
        {
            AndroidJavaObject wrapped = new AndroidJavaObject(className);
            wrapped.value = value;
            return wrapped;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (className == "java/util/Locale" && methodName == "getDisplayLanguage")
            {
                // Java gives the language's name in the language of the locale argument (the
                // default locale's own when none); .NET names it in English or natively.
                CultureInfo culture = (CultureInfo)value;
                string name = "";
                if (culture.TwoLetterISOLanguageName != CultureInfo.InvariantCulture.TwoLetterISOLanguageName)
                {
                    CultureInfo language = CultureInfo.GetCultureInfo(culture.TwoLetterISOLanguageName);
                    CultureInfo shownIn = args.Length > 0 ? (CultureInfo)((AndroidJavaObject)args[0]).value : culture;
                    name = shownIn.TwoLetterISOLanguageName == "en" ? language.EnglishName : language.NativeName;
                }
                return (ReturnType)(object)name;
            }
            if (className == "android/app/Activity" && methodName == "getPackageManager")
                return (ReturnType)(object)new AndroidJavaObject("android.content.pm.PackageManager");
            if (className == "android/content/pm/PackageManager" && methodName == "getLaunchIntentForPackage")
                return default(ReturnType);
            throw Unanswered(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            if (className == "android/app/Activity" && methodName == "startActivity" && args[0] == null)
                throw new AndroidJavaException("java.lang.NullPointerException");
            throw Unanswered(methodName);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (className == "java/util/Locale" && methodName == "getDefault")
                return (ReturnType)(object)Wrap(className, CultureInfo.CurrentCulture);
            throw Unanswered(methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "java/util/Locale" && fieldName == "US")
                return (FieldType)(object)Wrap(className, CultureInfo.GetCultureInfo("en-US"));
            if (className == "com/unity3d/player/UnityPlayer" && fieldName == "currentActivity")
                return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
            throw Unanswered(fieldName);
        }

        Exception Unanswered(string member)
        {
            return new NotSupportedException("Java " + className + "." + member + " is not answered off-device");
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
