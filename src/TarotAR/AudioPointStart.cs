/*
 * Plays a narration clip for AudioID from the cached Audio folder behind a toggle button. The
 * first ActionVoice call loads the mp3 for the current language and then toggles; later calls
 * toggle at once. Each toggle shrinks the button, swaps its sprite, starts or stops the
 * AudioSource, grows the button back and flips Op, so successive presses alternate between play
 * and stop. Update catches a clip that ends on its own, and ChangePage stops playback when the
 * page changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using BelteMex.Tween;
using BelteMex.Extension;

namespace TarotAR
{
    public class AudioPointStart : MonoBehaviour
    {

        public string LocalFolder = "Audio";
        public string AudioID;
        public string LocalDataFolder;
        public Button AudioBtn;
        public Image AudioImage;
        public AudioSource AS;
        public Sprite[] audioSp;
        public AudioClip PointStartClip;
        /// <summary>
        /// Once this is set, or PointStartClip exists, ActionVoice no longer loads.
        /// </summary>
        public bool AssetComplete;
        public bool Op;
        public bool isPlay;

        IEnumerator tempVoiceIE;
        TweenParameter tween;

        // Use this for initialization
        void Start()
        {
            // The cache root name Download is fixed in DownloadCachePath; only the subfolder is
            // configurable.
            LocalDataFolder = AsFolder(DownloadCachePath) + AsFolder(LocalFolder);
        }

        // Update is called once per frame
        void Update()
        {
            if (isPlay)
            {
                // When the clip ends on its own, the stop toggle runs. That toggle flips Op back,
                // so the next press plays again.
                if (AS.isPlaying == false)
                {
                    AudioBtnTween(false);
                    isPlay = false;
                }

            }
        }

        public void ActionVoice()
        {
            // A failed load leaves both unset, so the next press tries again.
            if (AssetComplete == false && PointStartClip == null)
            {
                // A load still running is stopped, so only one load plays the clip and tweens.
                if (tempVoiceIE != null) StopCoroutine(tempVoiceIE);
                tempVoiceIE = AssetVoiceIE();
                StartCoroutine(tempVoiceIE);
            }
            else
            {
                AudioBtnTween(Op);
            }
        }

        /// <summary>
        /// Language 0 reads AudioID_VoiceEN.mp3 and language 1 reads AudioID_VoiceTW.mp3.
        /// </summary>
        IEnumerator AssetVoiceIE()
        {
            string url = string.Empty;
            string VoiceName = string.Empty;
            switch (GlobalSetting.LanguageID)
            {
                case 0:
                    VoiceName = AudioID + "_VoiceEN.mp3";
                    url = LocalDataFolder + VoiceName;
                    break;
                case 1:
                    VoiceName = AudioID + "_VoiceTW.mp3";
                    url = LocalDataFolder + VoiceName;
                    break;
            }
            WWWDownload fileData = new WWWDownload()
            {
                URL = "file://" + url,
            };

            yield return fileData.StartDownload();
            if (fileData.Result == WWWDownload.DownloadResult.Success)
            {
                PointStartClip = fileData.WWW.audioClip;
                PointStartClip.name = VoiceName;
                AssetComplete = true;
                // The clip is assigned before the toggle, so with Op true the first press both
                // loads and plays.
                AS.clip = PointStartClip;
                AudioBtnTween(Op);
            }
        }

        public void ChangePage()
        {
            // The stopped icon is shown either way. Op and the tween change only if audio was
            // playing.
            AudioImage.sprite = audioSp[1];
            if (AS.isPlaying)
            {
                isPlay = false;
                AS.Stop();
                AudioBtnTween(false);
            }
        }

        void AudioBtnTween(bool isOpen)
        {
            // The button stays disabled through both tween steps, so presses cannot start
            // overlapping tweens.
            AudioBtn.enabled = false;
            Vector3 startScale = AudioBtn.transform.localScale;
            tween = TweenParameter.NewTween(this, string.Empty, 0.25f, (object o, float t, RunState s) =>
            {
                AudioBtn.transform.localScale = Vector3.LerpUnclamped(startScale, Vector3.zero, t);
            }, TweenFunctionType.easeInBack, 0, LoopType.None, 0, 0, 1, null, null, (TweenParameterBase o) =>
            {
                // Both lambdas share startScale. Resetting it here makes the grow step start from
                // the shrunk scale, near zero.
                startScale = AudioBtn.transform.localScale;
                if (isOpen)
                {
                    AudioImage.sprite = audioSp[0];
                    AS.Play();
                    isPlay = true;
                }
                else
                {
                    AudioImage.sprite = audioSp[1];
                    AS.Stop();
                    isPlay = false;
                }
            }, 1, false, false, 0.2f).
            NextTween(string.Empty, 0.25f, (object o, float t, RunState s) =>
            {
                AudioBtn.transform.localScale = Vector3.LerpUnclamped(startScale, Vector3.one, t);
            }, TweenFunctionType.easeOutBack, 0, LoopType.None, 0, 0, 1, null, null, (TweenParameterBase o) =>
            {
                // Op flips after every toggle: a press with Op true plays and leaves Op false, so
                // the next press stops.
                Op = !Op;
                AudioBtn.enabled = true;
            }, 1, false, false, 0.2f).
            RunTween();
        }

        /// <summary>
        /// Cache root with a trailing slash, chosen per platform as in AssetTool.
        /// </summary>
        string DownloadCachePath
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.LinuxPlayer:
                        return Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/Download/";
                    case RuntimePlatform.WebGLPlayer:
                        return Application.dataPath + "/Download/";
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                        return Path.Combine(Application.persistentDataPath, "Download") + "/";
                    default:
                        return Application.dataPath + "/Download/";
                }

            }
        }

        /// <summary>
        /// Appends a slash unless the path already ends with one. An empty path throws.
        /// </summary>
        static string AsFolder(string path)
        {
            if (path[path.Length - 1] == '/')
                return path;
            else
                return path + "/";
        }
    }
}
