// LanguagePackage with CustomSetting and ChangeLanguage: the package named in the settings loads from its
// XML file under dataPath, a text shows its entry in the set language, and the package saves to a file
// that loads back the same.
using System.IO;
using BelteMex;
using LanguagePackage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TarotAR.Tests
{
    public class LanguagePackageTests
    {
        [Fact]
        public void TextShowsItsEntryAndThePackageSavesAndLoadsBack()
        {
            PlayerLoop.Reset();
            // Keeps the real dataPath so the finally block can restore it after the temporary
            // folder is removed.
            string data = Application.dataPath;
            // Points dataPath at a new folder under the temp path, named with a GUID so repeated
            // runs never share files. Backslashes are turned into forward slashes.
            Application.dataPath = Path.Combine(Path.GetTempPath(), "language-" + System.Guid.NewGuid().ToString("N")).Replace('\\', '/');
            try
            {
                // The package file goes into ApplicationData/XmlData under dataPath, which is
                // where loading by the bare name "Lang.xml" finds it.
                string folder = Path.Combine(Application.dataPath, "ApplicationData", "XmlData");
                Directory.CreateDirectory(folder);
                // English has IDs 1 and 2, while ChineseTraditional has only ID 2. The
                // save-and-reload check reads all three entries.
                File.WriteAllText(Path.Combine(folder, "Lang.xml"),
                    "<LanguagePackage><LanguageData Language=\"ChineseTraditional\"><Text ID=\"2\" Value=\"你好\" /></LanguageData>" +
                    "<LanguageData Language=\"English\"><Text ID=\"1\" Value=\"Bye\" /><Text ID=\"2\" Value=\"Hello\" /></LanguageData></LanguagePackage>");
                // With no package name set there is no package: a lookup gives empty.
                LanguageXmlData.SetProjectLanguagePackageName("");
                Assert.Equal("", new LanguageXmlData().QuickGet("English", 2));
                var settingsObject = new GameObject("Settings");
                // The settings object stays inactive while Language and LanguagePackageName are
                // set, so both are already filled in when activation runs its startup code.
                settingsObject.SetActive(false);
                var settings = settingsObject.AddComponent<CustomSetting>();
                (settings.Language, settings.LanguagePackageName) = (CustomSetting.LanguageSettingEnum.English, "Lang.xml");
                settingsObject.SetActive(true);
                var label = UIScene.Rect("Label", null, 200, 40).gameObject.AddComponent<Text>();
                var change = label.gameObject.AddComponent<ChangeLanguage>();
                (change.UITypeOption, change.TextDataID) = (ChangeLanguage.UIType.UnityUI_4_6, 2);

                // Three steps give the settings time to load the package and give ChangeLanguage
                // time to write entry 2 into the label.
                for (int i = 0; i < 3; i++) PlayerLoop.Step();
                Assert.Equal("Hello", label.text);
                Assert.Equal("你好", LanguageXmlData.Singleton.QuickGet("ChineseTraditional", 2));

                // Changes English entry 2 to "Hi" in memory before saving. The reload can then
                // show that the saved file holds the edit and not the original "Hello".
                LanguageXmlData.Singleton.Package["English"].Update(2, "Hi");
                LanguageXmlData.Singleton.SaveXmlDocument("Saved.xml");
                var reloaded = new LanguageXmlData();
                // LoadXmlDocument is a coroutine, so it has to be started on a MonoBehaviour, here
                // the settings; one step runs it.
                settings.StartCoroutine(reloaded.LoadXmlDocument("Saved.xml"));
                PlayerLoop.Step();
                Assert.Equal(("Hi", "Bye", "你好"), (reloaded.Package["English"].Get(2), reloaded.Package["English"].Get(1), reloaded.Package["ChineseTraditional"].Get(2)));
            }
            finally
            {
                // Removes the whole temporary folder recursively and restores dataPath, even when
                // an assertion above has failed.
                Directory.Delete(Application.dataPath, true);
                Application.dataPath = data;
            }
        }

        [Fact]
        public void GenNewIDGivesAnUnusedIDForEachAddAfterADelete()
        {
            var pack = new LanguagePackage.LanguagePackage();
            var english = new LanguageData("English");
            pack.AddNewLanguage("English", english);
            // Fills IDs 0, 1 and 2; the delete below leaves only 0 and 2 in use.
            for (int id = 0; id < 3; id++) english.Update(id, "text " + id);
            pack.DeleteID(1);
            english.Update(pack.GenNewID(), "new one");
            // An answer of 3 means the first GenNewID call refilled the freed ID 1. With 0, 1 and
            // 2 then in use, the next unused ID is 3.
            Assert.Equal(3, pack.GenNewID());
        }
    }
}
