/*
 * Toggles a hint object from two collapse items until ClearHint hides it permanently. After that,
 * ShowHint and EndHint keep it hidden.
 */
using UnityEngine;
using BelteMex.UnityUI;

namespace DalroRo.Standard
{
	[SLua.CustomLuaClass]
	public class HintOnce : MonoBehaviour {
		public GameObject Hint;
		public CollapseItem Item;
		public CollapseItem Item2;
		public bool StartValue = false;


		private bool isHintCleared = false;

		public void StartHint()
		{
			if (Item.Collapsed) {
				Hint.SetActive (false);
			}
		}

		/// <summary>
		/// Shows the hint only while it is not cleared and no assigned item is collapsed, and Item2
		/// is optional.
		/// </summary>
		public void EndHint()
		{
			if (Item2 != null) {
				Hint.SetActive (!isHintCleared && !Item.Collapsed && !Item2.Collapsed);
			} else {
				Hint.SetActive (!isHintCleared && !Item.Collapsed);
			}
		}

		public void ShowHint()
		{
			if (!this.isHintCleared) {
				Hint.SetActive (true);
			}
		}

		public void ClearHint()
		{
			if (!this.isHintCleared) {
				this.isHintCleared = true;
				Hint.SetActive (false);
			}
		}
			

		void Start () {
			Hint.SetActive (this.StartValue);
		}
			

		void Update () {

		}
	}
}
