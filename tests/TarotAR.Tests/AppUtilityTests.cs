// AppUtility: product variables from the QCMenuResourceConfig resource, content paths per platform,
// delegates, the vector, colour, transform, component, text and path helpers, processes and other apps.
using System;
using System.Collections.Generic;
using BelteMex;
using BelteMex.ProgramTool.Command;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    /// <summary>
    /// Tests AppUtility against the engine stubs: product variables read from a registered
    /// QCMenuResourceConfig prefab, content paths chosen by Application.platform, delegates bound
    /// by method name, vector, colour and 2D rotation helpers, component copying, text widths and
    /// path strings, external processes and launching other apps. CopySource is the component the
    /// copy test copies; it has value, string and object-reference fields and one property. xUnit
    /// builds a new instance for each test, so the constructor resets PlayerLoop before every test.
    /// </summary>
    public class CopySource : MonoBehaviour
    {
        public int Number;
        public string Label;
        public Transform Link;
        public float Scale { get; set; }
    }

    public class AppUtilityTests
    {
        public AppUtilityTests()
        {
            PlayerLoop.Reset();
        }

        [Fact]
        public void ProductVariablesComeFromTheConfigResourceOrTheirDefaults()
        {
            // No config resource is registered yet, so both values come from their defaults.
            Assert.Equal("Standard", AppUtility.GetProductVersion());
            Assert.Equal("", AppUtility.GetProductGroupCode());

            // The config prefab as saved: its ObjectCommand holds the variables in its records only.
            var prefab = GameObject.CreatePrefab("QCMenuResourceConfig");
            var config = prefab.AddComponent<ObjectCommand>();
            config.Variables = new Dictionary<string, DataNode>();
            config.AddVariable("ProductVersion", DataType.String);
            config.AddVariable("GroupCode", DataType.String);
            config.SetString("ProductVersion", "Deluxe");
            config.SetString("GroupCode", "G1_G2");
            // OnBeforeSerialize runs before Variables and Root are cleared, so the values are
            // written to the records while they still exist.
            config.OnBeforeSerialize();
            config.Variables = null;
            config.Root = null;
            Resources.Register("QCMenuResourceConfig", prefab);

            Assert.Equal("Deluxe", AppUtility.GetProductVersion());
            Assert.Equal("G1_G2", AppUtility.GetProductGroupCode());
            // The group code "G1_G2" is split at the underscore: index 1 gives "G2", and index 2,
            // past the last part, gives "".
            Assert.Equal("G2", AppUtility.GetProductGroupCode(1));
            Assert.Equal("", AppUtility.GetProductGroupCode(2));
            // An override takes precedence over the value in the resource.
            AppUtility.OverrideProductVariable("ProductVersion", "Trial");
            Assert.Equal("Trial", AppUtility.GetProductVersion());
            Assert.Null(AppUtility.GetProductVariable("Missing"));
        }

        [Fact]
        public void DownloadContentPathFollowsThePlatform()
        {
            // The three Application statics are saved here and put back in the finally block, so
            // later tests see the original platform and paths.
            var (platform, data, persistent) = (Application.platform, Application.dataPath, Application.persistentDataPath);
            try
            {
                Application.dataPath = "/games/App/Data";
                Application.persistentDataPath = "/home/user/app";
                Application.platform = RuntimePlatform.WindowsEditor;
                Assert.Equal("file:///games/App/Content", AppUtility.GetDownloadContentPath(true));
                Application.platform = RuntimePlatform.LinuxPlayer;
                Assert.Equal("/games/App", AppUtility.GetDownloadContentPath(false));
                Application.platform = RuntimePlatform.WebGLPlayer;
                Assert.Equal("/games/App/Data", AppUtility.GetDownloadContentPath(true));
                Application.platform = RuntimePlatform.Android;
                Assert.Equal("file:///home/user/app", AppUtility.GetDownloadContentPath(true));
                Application.platform = RuntimePlatform.OSXEditor;
                Assert.Null(AppUtility.GetDownloadContentPath(true));
            }
            finally
            {
                (Application.platform, Application.dataPath, Application.persistentDataPath) = (platform, data, persistent);
            }
        }

        [Fact]
        public void MakeDelegateBindsANamedMethodOfTheObject()
        {
            var target = new GameObject("target").AddComponent<EntryTarget>();
            // Echo and Twice are resolved by name on the target; the generic and the Type
            // overloads both produce a callable delegate.
            Assert.Equal(6, AppUtility.MakeDelegate<Func<int, int>>(target, "Twice")(3));
            Assert.Equal("<a>", AppUtility.MakeDelegate(typeof(Func<string, string>), target, "Echo").DynamicInvoke("a"));
            // An empty name or a null target gives null, while a name with no matching method
            // throws.
            Assert.Null(AppUtility.MakeDelegate<Action>(target, ""));
            Assert.Null(AppUtility.MakeDelegate<Action>(null, "Ping"));
            Assert.Throws<ArgumentException>(() => AppUtility.MakeDelegate<Action>(target, "Nothing"));
        }

        [Fact]
        public void VectorColourAndTransformHelpers()
        {
            Assert.Equal(new Vector2(5, 2), AppUtility.ChangeX(new Vector2(1, 2), 5));
            Assert.Equal(new Vector3(7, 8, 3), AppUtility.ChangeXY(new Vector3(1, 2, 3), new Vector2(7, 8)));
            Assert.Equal(new Vector4(1, 2, 3, 4), AppUtility.ToVector4(new Vector2(1, 2), new Vector2(3, 4)));
            Assert.Equal(new Vector3(1, 2, 0), AppUtility.ToVector3(new Vector2(1, 2)));
            // Hue 0 gives red and hue 1/3 gives green. Hue 0.5 at value 0.5 gives (0, 0.5, 0.5),
            // and saturation 0 gives a grey equal to the value.
            Assert.Equal(new Color(1, 0, 0), AppUtility.HSVToRGB(0f, 1f, 1f));
            Assert.Equal(new Color(0, 1, 0), AppUtility.HSVToRGB(1 / 3f, 1f, 1f));
            Assert.Equal(new Color(0, 0.5f, 0.5f), AppUtility.HSVToRGB(0.5f, 1f, 0.5f));
            Assert.Equal(new Color(0.3f, 0.3f, 0.3f), AppUtility.HSVToRGB(0.7f, 0f, 0.3f));

            var t = new GameObject("arrow").transform;
            t.localPosition = new Vector3(1, 1, 0);
            // From (1,1) to (1,3) points straight up, which is 90 degrees; the -90 offset brings z
            // to 0.
            AppUtility.LookAt2D(t, new Vector2(1, 3), -90f);
            Assert.Equal(0f, t.localEulerAngles.z, 3);
            // From (1,1) to (0,1) points left, which is 180 degrees with no offset.
            AppUtility.LookAt2D(t, new Vector2(0, 1), 0f);
            Assert.Equal(180f, t.localEulerAngles.z, 3);
        }

        [Fact]
        public void CopyComponentCopiesValueAndObjectFieldsAndOptionallyProperties()
        {
            var source = new GameObject("source").AddComponent<CopySource>();
            source.Number = 4;
            source.Label = "kept";
            source.Link = source.transform;
            source.Scale = 2f;
            var dest = new GameObject("dest");

            // By default fields are copied and the Scale property is not, so it stays 0.
            var copy = AppUtility.CopyComponent(source, dest);
            Assert.Same(copy, dest.GetComponent<CopySource>());
            Assert.Equal((4, "", source.transform, 0f), (copy.Number, copy.Label, copy.Link, copy.Scale));
            // Passing true copies properties onto the component already on dest, and no second one
            // is added.
            Assert.Same(copy, AppUtility.CopyComponent(source, dest, true));
            Assert.Equal(2f, copy.Scale);
        }

        [Fact]
        public void TextAndPathHelpers()
        {
            var text = new GameObject("text").AddComponent<Text>();
            text.fontSize = 20;
            // At font size 20, each Latin character is 10 wide, half the font size, while the CJK
            // character is 20 wide.
            Assert.Equal(30f, AppUtility.GetTextWidth(text, "abc"));
            Assert.Equal(new[] { 10f, 20f }, AppUtility.GetCharactersWidth(text, "a中"));
            AppUtility.TextAppend(text, "line");
            Assert.Equal("line\n", text.text);

            // A trailing slash is ignored, a root such as "C:/" or "/" is kept, and a name without
            // a slash gives "".
            Assert.Equal("/a/b", AppUtility.GetParentFolder("/a/b/c"));
            Assert.Equal("/a", AppUtility.GetParentFolder("/a/b/"));
            Assert.Equal("C:/", AppUtility.GetParentFolder("C:/x"));
            Assert.Equal("/", AppUtility.GetParentFolder("/a"));
            Assert.Equal("", AppUtility.GetParentFolder("file"));
            // Reads the digits at the end of the string and gives 0 when there are none.
            Assert.Equal(12, AppUtility.GetEndOfNumber("card12"));
            Assert.Equal(0, AppUtility.GetEndOfNumber("card"));
            // Each argument is quoted, an inner quote is escaped with a backslash, and the
            // arguments are joined by spaces.
            Assert.Equal("\"a\\\"b\" \"c d\"", AppUtility.PackProcessArgs(new[] { "a\"b", "c d" }));
        }

        [Fact]
        public void ExecuteProcessReturnsTheFirstLineOfTheOutput()
        {
            Assert.Equal("hello world", AppUtility.ExecuteProcess("echo", AppUtility.PackProcessArg("hello world")));
            // Output beyond the pipe's buffer does not keep the program from ending.
            var run = System.Threading.Tasks.Task.Run(() => AppUtility.ExecuteProcess("seq", "1 100000"));
            // The 20-second limit makes a hang fail the test instead of blocking it.
            Assert.True(run.Wait(20000));
            // seq prints 1 to 100000 one number per line, so the first line is "1".
            Assert.Equal("1", run.Result);
        }

        [Fact]
        public void InvokeAppFailsWhenTheAppIsNotInstalled()
        {
            Assert.False(AppUtility.InvokeApp("com.example.other"));
        }
    }
}
