/*
 * Runs the photo-mode screen: fading the photo overlay in and out over the main UI, switching the
 * Vuforia camera between back and front, and taking, previewing and saving a screenshot. Each
 * animation is a TweenParameter whose update delegate gets a factor f, used as the Lerp weight
 * from a value captured when the tween is built; chained NextTween steps read the value the first
 * step reached. Canvas groups are switched between blocking and passing raycasts so input goes to
 * the screen being shown. SwitchisOpen carries the camera choice, false for back and true for
 * front, and it selects the bar position, bar colour and tip text.
 */
using BelteMex.Tween;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TarotAR
{
    public class PhotoModeScript : MonoBehaviour
    {
        /// <summary>
        /// Tip settings for one language, chosen by GlobalSetting.LanguageID in TipActionTween;
        /// Language[0] is shown when switching to the back camera and Language[1] when switching to
        /// the front.
        /// </summary>
        [Serializable]
        public class TipMessage
        {
            public Font Tipfont;
            public int TipSize;
            public string[] Language;
        }

        public ServerTool_v2 ST2;
        public CanvasGroup PhotoGroup;
        public CanvasGroup MainGroup;
        public bool SwitchisOpen = false;
        public Button PhotoSwitchBtn;
        public Transform BarIndex;
        public Image CameraBar;
        public CanvasGroup TipGroup;
        public Text Message;
        public TipMessage[] Tip;
        public UnityEvent SwitchEndEvent;
        public UnityEvent ReturnEndEvent;
        /// <summary>
        /// Index 0 of BarPos and BarColor belongs to the back camera and index 1 to the front;
        /// SwitchCam animates BarIndex and CameraBar toward them.
        /// </summary>
        public Vector3[] BarPos = new Vector3[2];
        public Color[] BarColor = new Color[2];
        public CaptureAndSave CAS;
        public Camera Cam;
        public RectTransform UIRect;
        public CanvasGroup ShowPhotoGroup;
        public Image ShowPhoto;

        #region 開啟component功能之前需要的設定
        /// <summary>
        /// Each field holds the latest tween of its kind; Canvastween is shared by InvokPhoto and
        /// ReturnScene, and Bartween by SwitchCam and TipActionTween.
        /// </summary>
        private TweenParameter Canvastween;
        private TweenParameter Bartween;
        private TweenParameter Tiptween;
        private TweenParameter PhotoTween;
        #endregion

        #region 轉場特效
        public void InvokPhoto()
        {
            // Starting from the current alpha lets a call made mid-fade carry on from where the
            // overlay is; input moves from the main group to the photo group only when the fade
            // ends.
            float TempAlpha = PhotoGroup.alpha;
            Canvastween = TweenParameter.NewTween(this,
            string.Empty,
            0.75f,
            (object o, float f, RunState r) =>
            {
                PhotoGroup.alpha = Mathf.Lerp(TempAlpha, 1.0f, f);
            },
            TweenFunctionType.linear,
            0f,
            LoopType.None,
            uint.MinValue,
            0f,
            1f,
            null,
            null,
            delegate (TweenParameterBase o)
            {
                SwitchEndEvent.Invoke();
                MainGroup.blocksRaycasts = false;
                PhotoGroup.blocksRaycasts = true;
            },
            1f,
            false,
            false,
            0.2f);

            Canvastween.RunTween();
        }
        #endregion

        #region 轉場回到主畫面
        public void ReturnScene()
        {
            // Photo input is cut and the tip hidden at once, while main input comes back only
            // after the fade-out; MainGroup's alpha is never changed here or in InvokPhoto.
            float TempAlpha = PhotoGroup.alpha;

            PhotoGroup.blocksRaycasts = false;
            TipGroup.alpha = 0;
            Canvastween = TweenParameter.NewTween(
                this,
                string.Empty,
                0.75f,
                (object o, float f, RunState r) =>
                {
                    PhotoGroup.alpha = Mathf.Lerp(TempAlpha, 0f, f);
                },
                TweenFunctionType.linear,
                0f,
                LoopType.None,
                uint.MinValue,
                0f,
                1f,
                null,
                null,
                (TweenParameterBase o) =>
                {
                    ReturnEndEvent.Invoke();
                    MainGroup.blocksRaycasts = true;
                },
                1f,
                false,
                false,
                0.2f);

            Canvastween.RunTween();
        }
        #endregion

        #region 切換前後鏡頭
        /// <summary>
        /// Starts on the main screen, with the tip and photo overlay invisible and only the main
        /// group taking input.
        /// </summary>
        private void Start()
        {
            TipGroup.alpha = 0.0f;
            PhotoGroup.alpha = 0.0f;
            PhotoGroup.blocksRaycasts = false;
            MainGroup.alpha = 1;
            MainGroup.blocksRaycasts = true;
        }
        public void SwitchCam()
        {
            // TipActionTween, called below, also stores its tween in Bartween before this method
            // replaces it with the bar tween, so a later switch stops the bar tween but not the
            // tip fade.
            if (Bartween != null && Bartween.IsPlaying)
                Bartween.StopTween();

            SwitchisOpen = !SwitchisOpen;

            // The button stays disabled until the camera restart in the bar tween's end callback
            // has run, which keeps switches from overlapping.
            PhotoSwitchBtn.interactable = false;
            TipGroup.alpha = 0.0f;
            // Captured so the bar animates from where it is now toward the BarPos and BarColor
            // entry for the new choice.
            Vector3 TempPos = BarIndex.localPosition;
            Color TempColor = CameraBar.color;

            TipActionTween();
            Bartween = TweenParameter.NewTween(
                this,
                string.Empty,
                0.25f,
                (object o, float f, RunState r) =>
                {
                    if (!SwitchisOpen)
                    {
                        BarIndex.localPosition = Vector3.Lerp(TempPos, BarPos[0], f);
                        CameraBar.color = Color.Lerp(TempColor, BarColor[0], f);
                    }
                    else
                    {
                        BarIndex.localPosition = Vector3.Lerp(TempPos, BarPos[1], f);
                        CameraBar.color = Color.Lerp(TempColor, BarColor[1], f);
                    }
                },
                TweenFunctionType.linear,
                0f,
                LoopType.None,
                uint.MinValue,
                0f,
                1f,
                null,
                null,
                delegate (TweenParameterBase o)
                {
                    // An active camera is stopped and deinitialized before Init reopens it in the
                    // new direction, and the current model, if any, is hidden by scaling it to
                    // zero.
                    if (Vuforia.CameraDevice.Instance.IsActive())
                    {
                        if (ST2.nowModel != null)
                            ST2.nowModel.transform.localScale = Vector3.zero;

                        Debug.Log("InstanceStop");
                        Vuforia.CameraDevice.Instance.Stop();
                        Debug.Log("InstanceDeinit");
                        Vuforia.CameraDevice.Instance.Deinit();

                    }


                    if (!SwitchisOpen)
                    {
                        // Back camera for false and front for true, both in speed-optimized video
                        // mode.
                        Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_BACK);
                        Vuforia.CameraDevice.Instance.SelectVideoMode(Vuforia.CameraDevice.CameraDeviceMode.MODE_OPTIMIZE_SPEED);
                    }
                    else
                    {
                        Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT);
                        Vuforia.CameraDevice.Instance.SelectVideoMode(Vuforia.CameraDevice.CameraDeviceMode.MODE_OPTIMIZE_SPEED);
                    }

                    // Start is called only if the camera is not already running after Init.
                    if (!Vuforia.CameraDevice.Instance.IsActive())
                    {
                        Debug.Log("InstanceStart");
                        Vuforia.CameraDevice.Instance.Start();
                    }
                    PhotoSwitchBtn.interactable = true;
                },
                1f,
                false,
                false,
                0.2f).NextTween(string.Empty,
                3.0f,
                delegate (object o, float f, RunState r)
                {
                },
                TweenFunctionType.linear,
                0f,
                LoopType.None,
                uint.MinValue,
                0f,
                1f,
                null,
                null,
                delegate (TweenParameterBase o)
                {
                },
                1f,
                false,
                false,
                0.2f);

            // The chained 3.0-length step has empty update and end delegates, so it changes no
            // state.
            Bartween.RunTween();
        }
        public void TipActionTween()
        {
            // The fade-in starts from the current alpha, which SwitchCam has just set to 0.
            float tempAlpha = TipGroup.alpha;
            // GlobalSetting.LanguageID must be a valid index into Tip.
            TipMessage tip = Tip[GlobalSetting.LanguageID];
            Message.fontSize = tip.TipSize;
            Message.font = tip.Tipfont;
            if (!SwitchisOpen)
                Message.text = tip.Language[0];
            else
                Message.text = tip.Language[1];

            Bartween = TweenParameter.NewTween(
                this,
                string.Empty,
                0.25f,
                 delegate (object o, float f, RunState r)
                 {
                     TipGroup.alpha = Mathf.Lerp(tempAlpha, 1f, f);
                 },
                 TweenFunctionType.linear,
                 0f,
                 LoopType.None,
                 uint.MinValue,
                 0f,
                 1f,
                 null,
                 null,
                 delegate (TweenParameterBase o)
                 {
                     // Capturing the alpha reached by the fade-in makes the chained fade-out start
                     // from it.
                     tempAlpha = TipGroup.alpha;
                 },
                 1f,
                 false,
                 false,
                 0.2f).NextTween(string.Empty,
                 0.25f,
                 delegate (object o, float f, RunState r)
                 {
                     TipGroup.alpha = Mathf.Lerp(tempAlpha, 0f, f);
                 },
                 TweenFunctionType.linear,
                 0f,
                 LoopType.None,
                 uint.MinValue,
                 0f,
                 1f,
                 null,
                 null,
                 delegate (TweenParameterBase o)
                 {
                 },
                 1f,
                 false,
                 false,
                 0.2f);

            Bartween.RunTween();
        }


        #endregion


        #region 拍照
        public void SavePhoto()
        {
            // Names the file, captures Cam at UIRect's size, shows the shot in a preview that
            // fades in and out, and saves the same texture to the gallery.
            DateTime now = DateTime.Now;
            string AppName = "SolmeBexTarotAR";
            // The prefix holds only the date, for example "SolmeBexTarotAR_2024-01-05", so several
            // shots on the same day share it.
            CAS.FILENAME_PREFIX = AppName + "_" + now.ToString("yyyy-MM-dd");
            Debug.Log(CAS.FILENAME_PREFIX);
            // The float size is truncated to ints; a sizeDelta of 1080.6 by 1920 gives a 1080 by
            // 1920 capture.
            Vector2 enforceRect = UIRect.sizeDelta;
            Texture2D myScreenShotTex = CAS.GetScreenShot((int)enforceRect.x, (int)enforceRect.y, Cam);

            // The sprite takes the requested width and height from the texture's bottom-left
            // corner, with its pivot at bottom-left.
            Sprite CutTarget = Sprite.Create(myScreenShotTex, new Rect(0, 0, (int)enforceRect.x, (int)enforceRect.y), Vector2.zero);
            Debug.Log("Width:" + myScreenShotTex.width + " Height:" + myScreenShotTex.height);
            // The preview is 30 units smaller on each side; 1080 by 1920 becomes 1050 by 1890.
            ShowPhoto.rectTransform.sizeDelta = enforceRect-new Vector2(30,30);
            ShowPhoto.sprite = CutTarget;
            Debug.Log(ShowPhoto.rectTransform.sizeDelta);
            PhotoEffectsAction(ShowPhotoGroup);
            CAS.SaveTextureToGallery(myScreenShotTex);
        }

        private Vector2 ImageCutSize(Vector2 size, float multiple)
        {
            // Both sides shrink by the same amount, ratio * multiple, so the aspect ratio is not
            // kept; size (200, 100) with multiple 10 gives ratio 2 and (180, 80).
            float ratio = size.x / size.y;
            return new Vector2(size.x - ratio * multiple, size.y - ratio * multiple);
        }


        #endregion

        #region 預覽截圖
        private void PhotoEffectsAction(CanvasGroup TargetGroup)
        {
            // The preview blocks input to what is behind it while shown, until the fade-out's end
            // callback releases it.
            TargetGroup.blocksRaycasts = true;
            float tempAlpha = TargetGroup.alpha;
            PhotoTween = TweenParameter.NewTween(
                this,
                string.Empty,
                0.55f,
                delegate (object o, float f, RunState r)
                {
                    TargetGroup.alpha = Mathf.Lerp(tempAlpha, 1f, f);
                },
                TweenFunctionType.easeInOutSine,
                0f,
                LoopType.None,
                uint.MinValue,
                0f,
                1f,
                null,
                null,
                delegate (TweenParameterBase o)
                {
                    // As in TipActionTween, the fade-out begins at the alpha the fade-in reached.
                    tempAlpha = TargetGroup.alpha;
                },
                1f,
                false,
                false,
                0.2f).NextTween(string.Empty,
                 0.65f,
                delegate (object o, float f, RunState r)
                {
                    TargetGroup.alpha = Mathf.Lerp(tempAlpha, 0f, f);
                },
                TweenFunctionType.easeInOutSine,
                0.5f,
                LoopType.None,
                uint.MinValue,
                0f,
                1f,
                null,
                null,
                delegate (TweenParameterBase o)
                {
                    TargetGroup.blocksRaycasts = false;
                },
                1f,
                false,
                false,
                0.2f);

            PhotoTween.RunTween();
        }
        private void OnGUI()
        {
        }
        #endregion




    }
}
