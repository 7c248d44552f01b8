/*
 * Stretches a head-and-body arrow between StartPoint and EndPoint: UpdateData turns Arrow along
 * the line, places Head and Body, and scales both along one chosen axis in proportion to their
 * lengths. It runs once at Start only when AutoInit is set, so after the points move UpdateData
 * has to be called again.
 */
using UnityEngine;
using BelteMex;

namespace BelteMex.GUITool {
    [ExecuteInEditMode]
    /// <summary>
    /// 一個基本的箭頭
    /// </summary>
    public class Arrow3DSimple : MonoBehaviour {

        public enum AxisType {
            X,
            Y,
            Z,
        }

        public Transform StartPoint;
        public Transform EndPoint;
        public AxisType ScaleAxis;
        public bool Opposite = false;
        public bool AutoInit = false;

        public float HeadScale;
        public float BodyScale;
        public float HeadLength;
        public float FixedRateLength;
        public Transform Arrow;
        public Transform Head;
        public Transform Body;
        public Transform Up; //總是替換箭頭的方向成這個物件

        public void UpdateData() {
            Vector3 v = EndPoint.position - StartPoint.position;
            Vector3 dir = v.normalized;
            float len = v.magnitude;
            float headLen; //頭的長度
            float bodyLen; //身體的長度

            // Up to FixedRateLength the head keeps a fixed share of the length; e.g. HeadLength
            // 0.5, FixedRateLength 2 and len 1 give a head of 0.25 and a body of 0.75, while len 4
            // gives a head of 0.5 and a body of 3.5.
            if (len <= FixedRateLength) {
                headLen = len * HeadLength / FixedRateLength;
                bodyLen = len - headLen;  // l2 / l1 = HeadLength / FixedRateLength => l2 = l1 * HeadLength / FixedRateLength;
            } else {
                headLen = HeadLength;
                bodyLen = len - headLen;
            }

            // Skipped when the points coincide, since LookRotation needs a non-zero direction; the
            // previous rotation is then kept.
            if (v.sqrMagnitude > 0) {
                Arrow.rotation = Quaternion.LookRotation(v, Up.up);
            }
            // Centres Body on the segment from StartPoint to the base of the head, and Head on the
            // last headLen of the line.
            Body.position = (StartPoint.position + EndPoint.position - headLen * dir) / 2;
            Head.position = -headLen * dir / 2 + EndPoint.position;

            float h = HeadScale * headLen;
            //決定反轉向
            if (Opposite) {
                h = -h;
            }
            float b = BodyScale * bodyLen;
            switch (ScaleAxis) {
                case AxisType.X:
                    Head.localScale = new Vector3(h, Head.localScale.y, Head.localScale.z);
                    Body.localScale = new Vector3(b, Body.localScale.y, Body.localScale.z);
                    break;
                case AxisType.Y:
                    Head.localScale = new Vector3(Head.localScale.x, h, Head.localScale.z);
                    Body.localScale = new Vector3(Body.localScale.x, b, Body.localScale.z);
                    break;
                case AxisType.Z:
                    Head.localScale = new Vector3(Head.localScale.x, Head.localScale.y, h);
                    Body.localScale = new Vector3(Body.localScale.x, Body.localScale.y, b);
                    break;
                default:
                    break;
            }

        }
        // Use this for initialization
        void Start() {
            if (AutoInit) {
                UpdateData();
            }
        }

    }
}
