using UnityEngine;
using UnityEngine.UI;

namespace TarotAR {
    /// <summary>
    /// Shows a "%" sign only while the target text is not empty.
    /// </summary>
    public class Percent_Hide : MonoBehaviour {
        public Text TargetText;
        public Text MyText;

        // Start is called before the first frame update
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            // Checked every frame, so the sign follows the target text without needing any event.
            if (TargetText.text != string.Empty) {
                MyText.text = ("%");
            } else {
                MyText.text = (string.Empty);
            }
        }
    }
}
