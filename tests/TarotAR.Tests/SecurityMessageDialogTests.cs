// SecurityMessageDialog: with a button it waits for OK, shows its web site in the language's sprites (English
// when the language has none), and its action quits or does nothing as set.
using DalroRo.Standard;
using UnityEngine;
using Xunit;

namespace TarotAR.Tests
{
    public class SecurityMessageDialogTests
    {
        [Fact]
        public void OkVersionShowsTheSiteAndRunsItsAction()
        {
            PlayerLoop.Reset();
            VersionSettingsTests.Dialog();
            var dialog = ((GameObject)Object.Instantiate(Resources.Load("SecurityMessage"))).GetComponent<SecurityMessageDialog>();
            // Renaming entry 3 leaves ChineseSimplified with no matching sprites, so the dialog
            // falls back to the English en_verify checked below.
            dialog.Data[3].Language = "Unlisted";
            (dialog.Language, dialog.ShowWebSite, dialog.WebSite) = (SecurityMessageDialog.LanguageType.ChineseSimplified, true, "http://example.com/verify");

            // With the OK button shown, the wait-seconds countdown text stays disabled, and
            // ShowWebSite brings up the frame with the address.
            dialog.SetMessageType(SecurityMessageDialog.MessageType.Verify, SecurityMessageDialog.ActionType.BackToMainMenu, true, 3);
            Assert.Equal("en_verify", dialog.InfoText.sprite.name);
            Assert.True(dialog.OKButton.gameObject.activeSelf && dialog.WebSiteFrame.gameObject.activeSelf);
            Assert.False(dialog.WaitSecondsText.enabled);
            Assert.Equal(("http://example.com/verify", 175f), (dialog.WebSiteText.text, dialog.WebSiteText.rectTransform.sizeDelta.x));
            dialog.OpenWebSite();
            Assert.Equal("http://example.com/verify", Application.OpenedURLs[^1]);

            // The flag is cleared first so each assertion reads only the DoAction that follows it.
            // BackToMainMenu leaves the flag false and CloseProgram sets it. Clearing it again at
            // the end keeps it from carrying into later tests.
            Application.QuitRequested = false;
            dialog.DoAction();
            Assert.False(Application.QuitRequested);
            dialog.SetMessageType(SecurityMessageDialog.MessageType.Verify, SecurityMessageDialog.ActionType.CloseProgram, true, 3);
            dialog.DoAction();
            Assert.True(Application.QuitRequested);
            Application.QuitRequested = false;
        }
    }
}
