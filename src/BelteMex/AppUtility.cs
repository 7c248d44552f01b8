/*
 * Shared static helpers, marked for SLua export, for a Unity app. They launch another Android app,
 * choose a per-platform content folder, read product settings, build delegates and copy components
 * by reflection, convert vectors and HSV colors, measure UI text, and run a child process to read
 * its first line of output. Product settings go through one dictionary. GetProductVariable returns
 * an override or an earlier hit from it, or else loads a resource prefab's ObjectCommand and
 * stores what it finds there. GetProductVersion and both GetProductGroupCode overloads read
 * through that lookup, and GetDownloadContentPath uses GetParentFolder for editor and desktop
 * paths.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using BelteMex.ProgramTool.Command;

namespace BelteMex
{
    /// <summary>
    /// 程式共用工具
    /// </summary>
    [SLua.CustomLuaClass(Inclusive = true)]
    public static class AppUtility
    {
        /// <summary>
        /// Shared by OverrideProductVariable and GetProductVariable, so overrides and values read
        /// from the config prefab live here alike and the first lookup of a name fixes its value
        /// until overridden. Names the config lacks are never stored, so each lookup of them loads
        /// the resource again.
        /// </summary>
        private static Dictionary<string, string> m_OverrideVariable = new Dictionary<string, string>();
        /// <summary>
        /// Line break used by TextAppend; it is "\n" on every platform rather than
        /// Environment.NewLine.
        /// </summary>
        public static readonly string NewLine = "\n";
        #region Product

        /// <summary>
        /// 開啟其他APP
        /// </summary>
        /// <param name="otherapp_name"></param>
        [SLua.DoToLua]
        public static bool InvokeApp(string otherapp_name)
        {
            // Walks the Android Java bridge from UnityPlayer's current activity to its
            // PackageManager, asks it for the package's launch intent and starts that intent.
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject PackageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            bool isFail = false;
            AndroidJavaObject launchIntent = null;
            try
            {
                launchIntent = PackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", otherapp_name);
            }
            catch (System.Exception)
            {
                isFail = true;
            }
            // getLaunchIntentForPackage yields null for a package that is not installed or has no
            // launcher activity, and a thrown lookup is treated the same way, so both report false
            // without starting anything.
            if (isFail || launchIntent == null)
            {
                return false;
            }
            // Exceptions thrown by startActivity are not caught here and reach the caller.
            currentActivity.Call("startActivity", launchIntent);
            return true;
        }

        [SLua.DoToLua]
        static public string GetProductVersion()
        {
            // A missing or empty ProductVersion falls back to "Standard", so callers never get
            // null or empty.
            string version = GetProductVariable("ProductVersion");
            if (string.IsNullOrEmpty(version))
            {
                version = "Standard";
            }
            return version;
        }

        /// <summary>
        /// 取得下載內容的目錄
        /// </summary>
        /// <returns></returns>
        [SLua.DoToLua]
        static public string GetDownloadContentPath(bool useWWW)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                    return (useWWW ? "file://" : string.Empty) + GetParentFolder(Application.dataPath).Replace("\\", "/") + "/Content";
                case RuntimePlatform.WebGLPlayer:
                    return Application.dataPath;
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    return (useWWW ? "file://" : string.Empty) + GetParentFolder(Application.dataPath).Replace("\\", "/");
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                case RuntimePlatform.WP8Player:
                case RuntimePlatform.BlackBerryPlayer:
                case RuntimePlatform.SamsungTVPlayer:
                    return (useWWW ? "file://" : string.Empty) + Application.persistentDataPath.Replace("\\", "/");
            }
            return null;
        }

        #region Group Code

        /// <summary>
        ///  取得產品群組代碼，如果沒有設定會回傳空字串
        /// </summary>
        /// <returns></returns>
        [SLua.DoToLua]
        static public string GetProductGroupCode()
        {
            string code_data = GetProductVariable("GroupCode");
            if (code_data == null)
            {
                code_data = string.Empty;
            }
            return code_data;
        }
        /// <summary>
        /// 取得產品群組代碼，根據編號取得，超值組可以超過一個組數
        /// </summary>
        /// <returns></returns>
        [SLua.DoToLua]
        static public string GetProductGroupCode(int id)
        {
            string code_data = GetProductVariable("GroupCode");
            if (code_data == null)
                return string.Empty;
            // Codes are separated by '_' and empty pieces are dropped, so "A1__B2" yields ["A1",
            // "B2"]. Then id 0 gives "A1" and id 1 gives "B2", while id 2 or any negative id gives
            // an empty string.
            string[] codes = code_data.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (id >= 0 && id < codes.Length)
                return codes[id];
            return string.Empty;
        }

        [SLua.DoToLua]
        static public void OverrideProductVariable(string name, string value)
        {
            // The indexer replaces any value already cached from the config prefab, so an override
            // wins over the config on every later read.
            m_OverrideVariable[name] = value;
        }
        [SLua.DoToLua]
        static public string GetProductVariable(string name)
        {
            string data;
            // A cached entry whose value is null still counts as found and returns null without
            // reloading.
            if (m_OverrideVariable.TryGetValue(name, out data))
            {
                return data;
            }
            data = null;
            // Loaded on every lookup that misses the cache; the code expects the prefab to carry
            // an ObjectCommand component.
            GameObject configRoot = Resources.Load<GameObject>("QCMenuResourceConfig");
            if (configRoot != null)
            {
                ObjectCommand objectCommand = configRoot.GetComponent<ObjectCommand>();
                if (objectCommand.HasVariable(name))
                {
                    // A value that is not a string becomes null through "as", and that null is
                    // cached too. Add cannot meet a duplicate here because the cache lookup just
                    // missed this name.
                    data = objectCommand.GetVariable(name) as string;
                    m_OverrideVariable.Add(name, data);
                }
            }
            return data;
        }
        #endregion
        #endregion
        public static void ShowVersion()
        {
            // Draws with GUI.TextArea, so it only shows anything when called from OnGUI. While
            // LeftControl, W and LeftArrow are all held, it enables the first GUILayer found and
            // shows the Unity version at the top-left.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.LeftArrow))
            {
                GUILayer gui = UnityEngine.Object.FindObjectOfType<GUILayer>();
                if (gui != null)
                {
                    gui.enabled = true;
                }
                GUI.TextArea(new Rect(0, 0, 100, 20), Application.unityVersion);
            }
        }

        /// <summary>
        /// A null or destroyed script (Unity's overloaded != treats both as null) or an empty
        /// method name gives null. Otherwise Delegate.CreateDelegate binds the named instance
        /// method and throws if none matches the delegate's signature. The cast goes through object
        /// because T is only constrained to class.
        /// </summary>
        public static T MakeDelegate<T>(UnityEngine.Object script, string method) where T : class
        {
            if (script != null && method != null && method != string.Empty)
            {
                return (T)(object)Delegate.CreateDelegate(typeof(T), script, method);
            }
            return null;
        }

        /// <summary>
        /// Non-generic twin of MakeDelegate&lt;T&gt; for a delegate type known only at run time,
        /// with the same null rules.
        /// </summary>
        public static Delegate MakeDelegate(Type delegateType, UnityEngine.Object script, string method)
        {
            if (script != null && method != null && method != string.Empty)
            {
                return Delegate.CreateDelegate(delegateType, script, method);
            }
            return null;
        }

        public static Vector2 mousePositionV2
        {
            get
            {
                return Input.mousePosition;
            }
        }

        public static Vector2 ChangeX(Vector2 p, float x)
        {
            return new Vector2(x, p.y);
        }

        public static Vector2 ChangeY(Vector2 p, float y)
        {
            return new Vector2(p.x, y);
        }

        /// <summary>
        /// These conversions use Unity's implicit operators: narrowing drops trailing components
        /// (Vector4 to Vector2 drops z and w), and widening fills them with 0.
        /// </summary>
        public static Vector2 ToVector2(Vector3 p)
        {
            return p;
        }

        public static Vector2 ToVector2(Vector4 p)
        {
            return p;
        }

        public static Vector3 ToVector3(Vector4 p)
        {
            return p;
        }

        public static Vector3 ToVector3(Vector2 p)
        {
            return new Vector3(p.x, p.y, 0);
        }

        public static Vector4 ToVector4(Vector2 p)
        {
            return p;
        }

        public static Vector4 ToVector4(Vector2 p1, Vector2 p2)
        {
            // Packs two points into one Vector4 as (p1.x, p1.y, p2.x, p2.y).
            return new Vector4(p1.x, p1.y, p2.x, p2.y);
        }

        public static Vector4 ToVector4(Vector3 p)
        {
            return p;
        }

        public static Vector3 ChangeXY(Vector3 p, Vector2 val)
        {
            return new Vector3(val.x, val.y, p.z);
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            // Zero saturation gives the grey (V, V, V), and zero value gives black, before any hue
            // math.
            if (S == 0)//HSV values = 0  1
            {
                return new Color(V, V, V);
            }
            else if (V == 0)
            {
                return Color.black;
            }
            else
            {
                Color col = Color.black;
                // Hue times 6 picks a 60-degree sector in sel, and mod is the position inside it.
                // v1 is the low channel level, v2 the falling one and v3 the rising one. For H
                // 0.1, S 1, V 1: Hval is 0.6, sel 0, mod 0.6, v1 0 and v3 0.6, so case 1 gives
                // orange (1, 0.6, 0).
                float Hval = H * 6;
                int sel = Mathf.FloorToInt(Hval);
                float mod = Hval - sel;
                float v1 = V * (1 - S);
                float v2 = V * (1 - S * mod);
                float v3 = V * (1 - S * (1 - mod));

                // The switch is offset by one, so a hue just below 0 (case 0) and hues from 1 up
                // (cases 6 and 7) repeat the red-side sectors. A hue outside about -1/6 to 7/6
                // matches no case, and the color stays black.
                switch (sel + 1)
                {
                    case 0:
                        col.r = V;
                        col.g = v1;
                        col.b = v2;
                        break;
                    case 1:
                        col.r = V;
                        col.g = v3;
                        col.b = v1;
                        break;
                    case 2:
                        col.r = v2;
                        col.g = V;
                        col.b = v1;
                        break;
                    case 3:
                        col.r = v1;
                        col.g = V;
                        col.b = v3;
                        break;
                    case 4:
                        col.r = v1;
                        col.g = v2;
                        col.b = V;
                        break;
                    case 5:
                        col.r = v3;
                        col.g = v1;
                        col.b = V;
                        break;
                    case 6:
                        col.r = V;
                        col.g = v1;
                        col.b = v2;
                        break;
                    case 7:
                        col.r = V;
                        col.g = v3;
                        col.b = v1;
                        break;
                }
                // Clamping keeps channels in 0..1 when S or V come in outside that range.
                col.r = Mathf.Clamp(col.r, 0f, 1f);
                col.g = Mathf.Clamp(col.g, 0f, 1f);
                col.b = Mathf.Clamp(col.b, 0f, 1f);
                return col;
            }
        }

        public static void LookAt2D(Transform t, Vector2 target, float rotate)
        {
            // The target must be in the same local coordinates as t.localPosition. The angle is
            // atan2 in degrees, with 0 pointing along +x. A target straight above gives 90, and a
            // rotate of -90 turns that into 0 for a sprite drawn facing up. Only the z rotation is
            // replaced.
            Vector2 p = new Vector2(t.localPosition.x, t.localPosition.y);
            Vector2 nor = target - p;
            float angle = Mathf.Atan2(nor.y, nor.x) * Mathf.Rad2Deg;
            Vector3 euler = t.localEulerAngles;
            euler.z = angle + rotate;
            t.localEulerAngles = euler;
        }

        public static T CopyComponent<T>(T original, GameObject destination, bool copyProperties = false, bool copyPrivateField = false) where T : Component
        {
            System.Type type = original.GetType();
            T copy;
            // On the same GameObject a second component is always added, so the copy is never the
            // original. On another object, an existing component of that type is reused and
            // overwritten.
            if (original.gameObject == destination)
            {
                copy = destination.AddComponent(type) as T;
            }
            else
            {
                copy = destination.GetComponent(type) as T;
                if (!copy)
                {
                    copy = destination.AddComponent(type) as T;
                }
            }

            var fields = type.GetFields(BindingFlags.Public | (copyPrivateField ? BindingFlags.NonPublic : 0) | BindingFlags.Instance);
            foreach (var field in fields)
            {
                Type fieldType = field.FieldType;
                // Only UnityEngine.Object references and value-type fields are copied. Other
                // reference fields, such as strings, arrays and lists, keep the copy's own values,
                // and copied object references point at the same objects as the original's.
                if (fieldType == typeof(UnityEngine.Object) || fieldType.IsSubclassOf(typeof(UnityEngine.Object)) || fieldType.IsValueType)
                    field.SetValue(copy, field.GetValue(original));
            }

            if (copyProperties)
            {
                var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (var property in properties)
                {
                    // "name" is skipped because setting a component's name renames its GameObject.
                    if (!property.CanWrite || !property.CanRead || property.Name == "name")
                        continue;

                    property.SetValue(copy, property.GetValue(original, null), null);
                }
            }
            return copy;
        }

        public static int GetEndOfNumber(string input)
        {
            // Walks back from the end while characters are numeric, and the stack's ToArray
            // returns them in their original order. "Item_042" pushes '2', '4' and '0', ToArray
            // gives "042", and the result is 42. "abc" or an empty string gives 0. A trailing run
            // too large for int makes int.Parse throw.
            Stack<char> validNum = new Stack<char>();
            for (int i = input.Length - 1; i >= 0; i--)
            {
                if (!char.IsNumber(input[i]))
                    break;
                validNum.Push(input[i]);
            }
            string num = new string(validNum.ToArray());
            if (num.Length > 0)
                return int.Parse(num);
            return 0;
        }

        /// <summary>
        /// 取得路徑上一層之目錄
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [SLua.DoToLua]
        static public string GetParentFolder(string path)
        {
            // Accepts both separators and keeps a root intact. "a/b/c" gives "a/b", and "a/b/"
            // strips the trailing separator and recurses to give "a". "C:/x" gives "C:/" because
            // the separator follows ':'. "C:/" and "/" come back unchanged, "/x" gives "/", and
            // "abc" gives an empty string.
            int folderCharIndex = path.LastIndexOfAny(new char[] { '/', '\\' });
            if (folderCharIndex < 0)
            {
                return string.Empty;
            }
            else if (folderCharIndex == path.Length - 1)
            {
                if (folderCharIndex > 0)
                {
                    char previous = path[folderCharIndex - 1];
                    if (previous == '/' || previous == ':' || previous == '\\')
                    {
                        return path;
                    }
                    else
                    {
                        return GetParentFolder(path.Substring(0, path.Length - 1));
                    }
                }
                else
                {
                    return path;
                }
            }
            else if (folderCharIndex > 0)
            {
                char previous = path[folderCharIndex - 1];
                if (previous == '/' || previous == ':' || previous == '\\')
                {
                    return path.Substring(0, folderCharIndex + 1);
                }
                else
                {
                    return path.Substring(0, folderCharIndex);
                }
            }
            else if (folderCharIndex == 0)
            {
                return path.Substring(0, 1);
            }
            return string.Empty;
        }

        [SLua.DoToLua]
        static public float GetTextWidth(Text text, string data)
        {
            TextGenerator gen = text.cachedTextGenerator;
            // Uses the Text's own font, size and style, measured against a fixed 2048 by 2048
            // extent rather than the Text's rect.
            TextGenerationSettings setting = text.GetGenerationSettings(new Vector2(2048, 2048));
            return gen.GetPreferredWidth(data, setting);
        }

        [SLua.DoToLua]
        static public float[] GetCharactersWidth(Text text, string data)
        {
            TextGenerator gen = text.cachedTextGenerator;
            TextGenerationSettings setting = text.GetGenerationSettings(new Vector2(2048, 2048));
            // Each UTF-16 code unit is measured alone, so spacing between neighbours is left out
            // and the widths need not add up to GetTextWidth of the whole string.
            float[] widths = new float[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                widths[i] = gen.GetPreferredWidth(data[i].ToString(), setting);
            }
            return widths;
        }

        [SLua.DoToLua]
        static public string PackProcessArg(string data)
        {
            // Wraps one argument in double quotes and escapes inner quotes with a backslash, so
            // say "hi" becomes "say \"hi\"".
            return "\"" + data.Replace("\"", "\\\"") + "\"";
        }

        [SLua.DoToLua]
        static public string PackProcessArgs(string[] data)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < data.Length; ++i)
            {
                if (i > 0)
                    sb.Append(' ');
                sb.Append("\"" + data[i].Replace("\"", "\\\"") + "\"");
            }
            return sb.ToString();
        }

        [SLua.DoToLua]
        static public string ExecuteProcess(string ExeFileName, string args)
        {
            System.Diagnostics.Process process = new Process();
            process.EnableRaisingEvents = false;
            process.StartInfo.FileName = ExeFileName;
            process.StartInfo.CreateNoWindow = true;
            // Redirecting standard output requires UseShellExecute to be false.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.Arguments = args;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.Start();
            // Only the first line of output is returned, or null if the process writes nothing.
            string result = process.StandardOutput.ReadLine();
            // The rest of the output is drained before WaitForExit, so the child cannot block on a
            // full output pipe while this call waits for it to exit.
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            process.Dispose();
            return result;
        }

        public static void TextAppend(Text text, string data)
        {
            text.text = text.text + data + NewLine;
        }
    }
}
