/*
 * Runs a detail view that fades in over a main view, slides a block between two positions, and
 * builds a list of combination buttons from a cached JSON file. ModeSwitch picks the combination
 * type and title, then calls ModeLoadInfo, which shows the button parent and restarts the
 * SetMoreInfo coroutine. The coroutine loads the JSON once, looks up the current model and type,
 * fills MoreButtonParent entries in order, registers their images with CopyMoreCenter, and selects
 * the first one. ReturnScene fades the view out and then hides and clears those buttons. EnterMore
 * is the shared flag that gates ModeLoadInfo and that MoerScroll reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelteMex.Tween;
using BelteMex.Network;
using UnityEngine.UI;
using BelteMex.Extension;
using UnityEngine.Events;

namespace TarotAR {
    public class MoreScript : MonoBehaviour {
        [System.Serializable]
        public class TitleType {
            /// <summary>
            /// Indexed by GlobalSetting.LanguageID, so each title type needs one entry per
            /// language.
            /// </summary>
            public TitleStr[] Type;
        }
        [System.Serializable]
        public class TitleStr {
            public string name;
            public string Str;
            public Font StrFont;
            public int StrSize;
        }

        /// <summary>
        /// The member names match both the mode strings accepted by ModeSwitch and the keys looked
        /// up under a model's JSON entry.
        /// </summary>
        public enum CombinTypeEnum {
            MainGodCombin,
            DinosaurCombin,
        }

        /// <summary>
        /// Decides which MoveRange entry ActionBlock aims for; ActionBlock flips it on every call.
        /// </summary>
        public bool Op = false;
        public bool EnterMore = false;
        public Text Title;
        public TitleType[] TitleText;
        public ServerTool_v2 STv2;

        public SetText SetInfo;
        public string CacheFolder = "Download";
        public string CacheFileName = "CombinationLanguage";
        /// <summary>
        /// Language keys into the JSON. Besides the current language, entries 0 and 1 are always
        /// read for the right and left titles, so the list needs at least two entries.
        /// </summary>
        public string[] LanguageList;

        /// <summary>
        /// Kept after the first successful load so later builds skip the file read. After a failed
        /// load they stay null, and the next build tries again.
        /// </summary>
        JSONClass ListFile, ClassList;

        public RectTransform Block;
        /// <summary>
        /// Two block positions; Start places the block at entry 1.
        /// </summary>
        public Vector2[] MoveRange;

        public CombinTypeEnum CombinType = CombinTypeEnum.MainGodCombin;
        public CanvasGroup CVG, MainCVG;

        public GameObject CopyBtnParent;
        public MoreButtonParent[] MoreBtnList;
        public MoreButtonCenter CopyMoreCenter;

        //==============Event============================
        public UnityEvent SwitchEndEvent;
        public UnityEvent ReturnEndEvent;

        // Start is called before the first frame update
        void Start() {
            // The detail group starts invisible and ignores input, while the main group is shown
            // and interactive.
            CVG.alpha = 0;
            CVG.blocksRaycasts = false;

            MainCVG.alpha = 1;
            MainCVG.blocksRaycasts = true;

            Block.anchoredPosition = MoveRange[1];

            // Builds the buttons once at startup. SetMoreInfo does not check EnterMore.
            SetMoreInfo(GlobalSetting.LanguageID);
        }

        TweenParameter tween;
        /// <summary>
        /// Tweens the block from its current position over 0.5 s. LerpUnclamped lets the back
        /// easings overshoot past the end point instead of being cut off at it.
        /// </summary>
        public void ActionBlock() {
            TweenFunctionType tftype;
            if (Op) {
                tftype = TweenFunctionType.easeOutBack;
            } else {
                tftype = TweenFunctionType.easeInOutBack;
            }

            Vector2 tempV2 = Block.anchoredPosition;

            // Stopping the running tween keeps two tweens from writing anchoredPosition at once;
            // the new one starts from wherever the old one stopped.
            if (tween != null && tween.IsPlaying) {
                tween.StopTween();
            }

            tween = TweenParameter.NewTween(this, string.Empty, 0.5f, (o, t, s) => {
                if (Op) {
                    Block.anchoredPosition = Vector2.LerpUnclamped(tempV2, MoveRange[0], t);
                } else {
                    Block.anchoredPosition = Vector2.LerpUnclamped(tempV2, MoveRange[1], t);
                }
            }, tftype, 0, LoopType.None, 0, 0, 1, null, null, (o) => {

            }, 1f, false, false, 0.2f).RunTween();

            // The update callback reads the Op field, not a copy, so frames that run after this
            // flip choose the target from the flipped value. The easing type was chosen from the
            // value before the flip.
            Op = !Op;
        }

        /// <summary>
        /// Op ends as the opposite of SetOp, because ActionBlock flips it.
        /// </summary>
        public void SetBlock(bool SetOp) {
            Op = SetOp;
            this.ActionBlock();
        }

        TweenParameter Modetween, HintBlockTween;
        public void ModeSwitch(string Mode) {
            // Set first because ModeLoadInfo does nothing while EnterMore is false.
            EnterMore = true;

            // Fading starts from the current alpha, so an interrupted return fade resumes
            // smoothly. For example, from 0.4 it goes linearly to 1 over 0.75 s.
            float TempAlpha = CVG.alpha;
            int titleIndex = 0;

            // Unknown mode strings keep titleIndex 0 and the previous CombinType, but the title
            // still uses the first entry.
            if (Mode == "MainGodCombin") {
                CombinType = CombinTypeEnum.MainGodCombin;
                titleIndex = 0;
            } else if (Mode == "DinosaurCombin") {
                CombinType = CombinTypeEnum.DinosaurCombin;
                titleIndex = 1;
            }
            Title.text = TitleText[titleIndex].Type[GlobalSetting.LanguageID].Str;
            Title.font = TitleText[titleIndex].Type[GlobalSetting.LanguageID].StrFont;
            Title.fontSize = TitleText[titleIndex].Type[GlobalSetting.LanguageID].StrSize;
            this.ModeLoadInfo(true);

            if (Modetween != null && Modetween.IsPlaying) {
                Modetween.StopTween();
            }

            // Raycast blocking is swapped only in the completion callback, so the main view keeps
            // taking input until the fade ends. The main group's alpha is never changed here.
            Modetween = TweenParameter.NewTween(this, string.Empty, 0.75f, (o, t, s) => {
                CVG.alpha = Mathf.Lerp(TempAlpha, 1, t);
            }, TweenFunctionType.linear, 0, LoopType.None, 0, 0, 1, null, null, (o) => {
                SwitchEndEvent.Invoke();
                MainCVG.blocksRaycasts = false;
                CVG.blocksRaycasts = true;
            }, 1f, false, false, 0.2f).RunTween();
        }

        public void ReturnScene() {
            // Clearing this stops MoerScroll's per-frame button refresh. The button parent hides
            // at once, before the fade starts.
            EnterMore = false;
            CopyBtnParent.gameObject.SetActive(false);

            float TempAlpha = CVG.alpha;

            if (Modetween != null && Modetween.IsPlaying) {
                Modetween.StopTween();
            }

            Modetween = TweenParameter.NewTween(this, string.Empty, 0.75f, (o, t, s) => {
                CVG.alpha = Mathf.Lerp(TempAlpha, 0f, t);
            }, TweenFunctionType.linear, 0, LoopType.None, 0, 0, 1, null, null, (o) => {
                ReturnEndEvent.Invoke();
                CVG.blocksRaycasts = false;
                MainCVG.blocksRaycasts = true;

                // The registered list holds exactly the buttons the last build switched on, in
                // MoreBtnList order. Its count therefore tells how many entries to hide.
                for (int i = 0; i < CopyMoreCenter.MoreButtonList.Count; i++) {
                    MoreBtnList[i].gameObject.SetActive(false);
                }
                CopyMoreCenter.MoreButtonList.Clear();
            }, 1f, false, false, 0.2f).RunTween();
        }

        /// <summary>
        /// True shows the button parent and rebuilds the list. False hides and clears the buttons
        /// at once, without a fade. Neither runs unless EnterMore is set.
        /// </summary>
        public void ModeLoadInfo(bool OnSet) {
            if (EnterMore) {
                if (OnSet) {
                    CopyBtnParent.gameObject.SetActive(true);
                    this.SetMoreInfo(GlobalSetting.LanguageID);
                } else {
                    for (int i = 0; i < CopyMoreCenter.MoreButtonList.Count; i++) {
                        MoreBtnList[i].gameObject.SetActive(false);
                    }
                    CopyMoreCenter.MoreButtonList.Clear();
                }
            }
        }

        IEnumerator TempIE;
        /// <summary>
        /// Any build already in progress is stopped first, so only one coroutine fills the buttons.
        /// The second check is always true at that point, so a new build always starts.
        /// </summary>
        public void SetMoreInfo(int index) {
            if (TempIE != null) {
                StopCoroutine(TempIE);
                TempIE = null;
            } if (TempIE == null) {
                TempIE = SetMoreInfoIE(index);
                StartCoroutine(TempIE);
            }
        }
        IEnumerator SetMoreInfoIE(int index) {
            //set cache km path
            string LocalCachePath_Json = DownloadCachePath + "/Language/" + CacheFileName + ".json";

            string JsonPath = "file://" + LocalCachePath_Json;

            // Read only when nothing has been cached yet. On failure the result is logged and both
            // fields stay null.
            if (ListFile == null && ClassList == null) {
                var www = new WWWDownload() { URL = JsonPath };
                yield return www.StartDownload();

                if (www.Result != WWWDownload.DownloadResult.Success) {
                    Debug.Log(www.Result);
                } else {
                    string nowdata = www.WWW.text;
                    ListFile = (JSON.Parse(nowdata)).AsObject;
                    ClassList = ListFile["CombinationList"].AsObject;
                }
            }

            // Buttons of an earlier build are hidden and the list cleared, so each build starts
            // empty.
            for (int j = 0; j < CopyMoreCenter.MoreButtonList.Count; j++) {
                MoreBtnList[j].gameObject.SetActive(false);
            }
            CopyMoreCenter.MoreButtonList.Clear();

            // When nothing loaded, the build ends here with an empty list and leaves LostGroup and
            // CombinGroup as they were.
            if (ListFile != null || ClassList != null) {
                // Entries are keyed by the model name from STv2. An entry with no members shows
                // LostGroup instead of buttons.
                JSONClass modelEntry = ClassList[STv2.ModelName].AsObject;
                string itemStr = string.Empty;
                if (CombinType == CombinTypeEnum.MainGodCombin) {
                    itemStr = "MainGodCombin";
                } else if (CombinType == CombinTypeEnum.DinosaurCombin) {
                    itemStr = "DinosaurCombin";
                }

                if (modelEntry.Count != 0) {
                    JSONClass SubClass = modelEntry[itemStr].AsObject;

                    Debug.Log(SubClass);

                    if (SubClass.Count != 0) {
                        MoreBtnList[0].LostGroup.SetActive(false);
                        MoreBtnList[0].CombinGroup.SetActive(true);

                        int i = 0;
                        // Children are assigned to MoreBtnList in JSON order, so MoreBtnList needs
                        // at least as many entries as this type has combinations.
                        foreach (JSONNode item in SubClass.Children) {
                            int TypeID = 0;
                            int TypeID_num = 0;
                            int Aid_ID = 0;

                            TypeID_num = item["Number"].AsInt;
                            Aid_ID = item["Ad_ID"].AsInt;

                            // "TP" maps to 0 and "TM" to 1. Any other value keeps 0, which means
                            // the first MainSprList entry.
                            if (item["Type"].Value == "TP") {
                                TypeID = 0;
                            }
                            if (item["Type"].Value == "TM") {
                                TypeID = 1;
                            }

                            // Title and content follow the index argument, while the font and
                            // content size below follow GlobalSetting.LanguageID.
                            JSONClass LastClass = item[LanguageList[index]].AsObject;

                            var MBP = MoreBtnList[i];
                            CopyMoreCenter.MoreButtonList.Add(MBP.BtnImage);
                            // Joins the model name, "in", the type and the number; for example
                            // model "A", type "TP" and number 3 give "AinTP3".
                            MBP.gameObject.name = (STv2.ModelName + "in" + item["Type"].Value + item["Number"].Value);
                            MBP.gameObject.SetActive(true);
                            MBP.ID = i;

                            MBP.BtnTitle.text = LastClass["Title"].Value;
                            MBP.BtnTitle.font = CopyMoreCenter.FontList[GlobalSetting.LanguageID];

                            MBP.TypeID = TypeID;
                            MBP.TypeID_num = TypeID_num;
                            MBP.SetAidID = Aid_ID;

                            JSONClass TextInfo = ListFile["TextInfo"].AsObject;
                            JSONClass ContentSize = TextInfo["ContentSize"].AsObject;

                            // Content size comes from TextInfo.ContentSize, keyed by the current
                            // language's name.
                            MBP.ContentSize = ContentSize[LanguageList[GlobalSetting.LanguageID]].AsInt;

                            // The left and right titles always come from the languages at
                            // LanguageList[1] and LanguageList[0], whatever the current language
                            // is.
                            JSONClass LanguageClass = item[LanguageList[1]].AsObject;
                            MBP.LeftStr = LanguageClass["Title"].Value;
                            LanguageClass = item[LanguageList[0]].AsObject;
                            MBP.RightStr = LanguageClass["Title"].Value;

                            MBP.ContentStr = LastClass["Content"].Value;

                            // The first button is selected by default and fills the detail panel.
                            // Its sprite is set to the selected one again after SetInfoData.
                            if (MBP.ID == 0) {
                                MBP.SetInfoData();
                                MBP.BtnImage.sprite = MBP.BtnSprList[1];
                            } else {
                                MBP.BtnImage.sprite = MBP.BtnSprList[0];
                            }

                            i++;
                        }
                    } else {
                        // A model entry with no combinations of this type also shows LostGroup on
                        // the first button.
                        var MBP = MoreBtnList[0];
                        MBP.CombinGroup.SetActive(false);
                        MBP.LostGroup.SetActive(true);
                    }
                } else {
                    var MBP = MoreBtnList[0];
                    MBP.CombinGroup.SetActive(false);
                    MBP.LostGroup.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Fades HintBlock's alpha from its current value to 1 or 0 over 0.25 s. Raycast blocking
        /// is left unchanged.
        /// </summary>
        public void HintBlockAction(bool SetOp) {
            float newAlpha;
            float oAlpha = HintBlock.alpha;
            if (SetOp) {
                newAlpha = 1;
            } else {
                newAlpha = 0;
            }

            HintBlockTween = TweenParameter.NewTween(this, string.Empty, 0.25f, (o, t, s) => {
                HintBlock.alpha = Mathf.Lerp(oAlpha, newAlpha, t);
            }, TweenFunctionType.linear, 0, LoopType.None, 0, 0, 1, null, null, (o) => {

            }, 1f, false, false, 0.2f).RunTween();
        }

        public CanvasGroup HintBlock;

        /// <summary>
        /// Always ends in a slash. On desktop the folder sits beside the data folder, with
        /// backslashes turned into forward slashes. Mobile uses persistentDataPath, and WebGL and
        /// any other platform use a folder under dataPath.
        /// </summary>
        private string DownloadCachePath {
            get {
                switch (Application.platform) {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.LinuxPlayer:
                        return System.IO.Directory.GetParent(Application.dataPath).FullName.Replace('\\', '/') + "/" + CacheFolder + "/";
                    case RuntimePlatform.WebGLPlayer:
                        return Application.dataPath + "/" + CacheFolder + "/";
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                        return System.IO.Path.Combine(Application.persistentDataPath, CacheFolder) + "/";
                    default:
                        return Application.dataPath + "/" + CacheFolder + "/";
                }
            }
        }
    }
}
