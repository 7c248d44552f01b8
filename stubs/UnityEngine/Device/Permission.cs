// Stand-in for UnityEngine.Android.Permission: the app's runtime permissions. No OS asks the user here;
// the granted set and the user's answer to a request are settings of the example or a test.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Camera = "android.permission.CAMERA";

        /// <summary>Stand-in setting: the permissions granted so far (default: the camera).</summary>
        public static HashSet<string> Granted = new HashSet<string> { Camera };

        /// <summary>Stand-in setting: whether the user allows a permission when asked.</summary>
        public static bool GrantOnRequest = true;

        public static bool HasUserAuthorizedPermission(string permission)
        {
            return Granted.Contains(permission);
        }

        public static void RequestUserPermission(string permission)
        {
            if (GrantOnRequest)
                Granted.Add(permission);
        }
    }
}
