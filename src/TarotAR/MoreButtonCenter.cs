using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TarotAR {
    /// <summary>
    /// Shared detail panel: the main image, aid image, texts and the list of button images that the
    /// buttons recolour.
    /// </summary>
    public class MoreButtonCenter : MonoBehaviour {
        [System.Serializable]
        public class MainImageType {
            public string Name;
            public Sprite[] TypeSpr;
        }

        public Image MainImage;
        public MainImageType[] MainSprList;

        public Image Aid;
        public Color[] ColorStr;
        public Font[] FontList;
        public Sprite[] AidSprList;
        public Text LeftText, RightText, Content;

        /// <summary>
        /// Filled by MoreScript as buttons are built and cleared when the panel closes. Its count
        /// sets the paging step.
        /// </summary>
        public List<Image> MoreButtonList;

        // Start is called before the first frame update
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
