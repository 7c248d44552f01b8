/*
 * Drives the narration button for the current card. The clip comes from ServerTool_v2's loaders,
 * indexed from nowTag and nowID, and useAudio, AutoPlayAudio, SwAudioButton and exitAudio set the
 * button, icon and playing state. ButtonTween animates the speaker button and does the actual play
 * or stop at its midpoint. Update calls it when a clip ends by itself, so the icon returns to its
 * stopped look. Op says what the next press does: true means play, and it flips at the end of each
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using BelteMex.Tween;

namespace TarotAR
{
    public class SetAuido : MonoBehaviour
    {
        public ServerTool_v2 STv2;
        public AR_windowsChange winChange;

        public AudioSource ModelAudio;
        public Button audioBtn;
        public Image audioIcon;
        public Sprite[] audioSp;
        public bool Op = false;
        public bool isPlay = false;

        private TweenParameter tween;

        void Start()
        {
        }

        void Update()
        {
            if (isPlay)
            {
                // isPlay is set whenever playback starts here, so a clip that finishes on its own
                // is caught on the first frame it stops.
                if (ModelAudio.isPlaying == false)
                {
                    ButtonTween(false);
                    isPlay = false;
                }
            }
        }

        // 按下播放聲音按鈕
        public void useAudio()
        {
            // TP cards use loaders 0 to 13 and TM cards follow from 14: TP05 reads Loaders[4],
            // TM03 reads Loaders[16].
            if (STv2.nowTag == "TP")
            {
                ModelAudio.clip = STv2.Loaders[STv2.nowID - 1].VoiceAsset;
            }
            if (STv2.nowTag == "TM")
            {
                ModelAudio.clip = STv2.Loaders[STv2.nowID - 1 + 14].VoiceAsset;
            }
            audioBtn.enabled = true;
            audioIcon.sprite = audioSp[1];
            Op = true;
        }

        // 按下全播聲音按鈕
        public void AutoPlayAudio()
        {
            if (STv2.nowTag == "TP")
            {
                ModelAudio.clip = STv2.Loaders[STv2.nowID - 1].VoiceAsset;
            }
            if (STv2.nowTag == "TM")
            {
                ModelAudio.clip = STv2.Loaders[STv2.nowID - 1 + 14].VoiceAsset;
            }

            audioBtn.enabled = true;
            audioIcon.sprite = audioSp[0];
            // A loader whose voice is not loaded leaves the clip null; nothing plays and isPlay
            // stays false. Once playing, the next press stops.
            if (ModelAudio.clip == null)
            {
                isPlay = false;
            }
            else
            {
                ModelAudio.Play();
                isPlay = true;
                Op = false;
            }
        }

        // 聲音關閉
        public void exitAudio()
        {
            ModelAudio.Stop();
            Op = false;
            ModelAudio.clip = null;
            audioIcon.sprite = audioSp[0];
            audioBtn.enabled = false;
            isPlay = false;
        }

        // 按下小喇叭按鈕
        public void SwAudioButton()
        {
            if (STv2.nowTag == "TP")
            {
                ModelAudio.clip = STv2.Loaders[STv2.nowID - 1].VoiceAsset;
            }
            if (STv2.nowTag == "TM")
            {
                ModelAudio.clip = STv2.Loaders[STv2.nowID - 1 + 14].VoiceAsset;
            }
            ButtonTween(Op);
        }

        // 小喇叭按鈕動畫
        public void ButtonTween(bool isOpen)
        {
            // The button stays disabled for the whole animation, so a second press cannot start an
            // overlapping tween. It is enabled again only when the grow-back part ends.
            audioBtn.enabled = false;

            Vector3 startScale = audioBtn.transform.localScale;

            tween = TweenParameter.NewTween(this, string.Empty, 0.25f, (o, t, s) =>
            {
                audioBtn.transform.localScale = Vector3.LerpUnclamped(startScale, Vector3.zero, t);
            }, TweenFunctionType.easeInBack, 0f, LoopType.None, 0, 0, 1f, null, null, o => 
            {
                // The scale is read again at the midpoint, so the grow-back part starts from where
                // the shrink ended.
                startScale = audioBtn.transform.localScale;

                // The icon swap and the play or stop happen while the button is at zero scale, so
                // the change is hidden.
                if (isOpen == false)
                {
                    audioIcon.sprite = audioSp[1];
                    ModelAudio.Stop();
                    isPlay = false;
                }
                else
                {
                    audioIcon.sprite = audioSp[0];
                    ModelAudio.Play();
                    isPlay = true;
                }
            }, 1f, false, false, 0.2f).NextTween(string.Empty, 0.25f, (o, t, s) =>
            {
                audioBtn.transform.localScale = Vector3.LerpUnclamped(startScale, Vector3.one, t);
            }, TweenFunctionType.easeOutBack, 0f, LoopType.None, 0, 0, 1f, null, null, o =>
            {
                // Flipped after the animation. After a play Op becomes false, so the next press
                // stops; after a stop it becomes true.
                Op = !Op;
                audioBtn.enabled = true;
            }, 1f, false, false, 0.2f).RunTween();
        }
    }
}
