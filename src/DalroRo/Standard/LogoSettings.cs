/*
 * Sets a logo Image's sprite from the Resources sprites whose names start with StartName, chosen
 * by a 1-based LogoIndex. An AssetBundle architecture config overrides that index. An unassigned
 * LogoImage is looked up at one of two scene paths, depending on IsModelFrame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace DalroRo.Standard
{
	public class LogoSettings : MonoBehaviour {

		public bool IsModelFrame = false;
		public Image LogoImage;
		public int LogoIndex = 0;
		public string StartName = "LOGO";

		// Use this for initialization
		void Start () {
			var _at = VersionSettings.GetArtitectureConfig ();
			if (_at != null) {
				if (_at.Type == ArtitectureType.Artitecture.AssetBundle) {
					LogoIndex = _at.LogoIndex;
				}
			}
				
			var _sprites = Resources.LoadAll<Sprite> ("EVVAVEXLogo");
			var _list = new List<Sprite> ();
			foreach (var _s in _sprites) {
				if (_s.name.StartsWith (StartName))
					_list.Add (_s);
			}

			if (LogoImage == null) {
				GameObject _target;
				if (IsModelFrame) {
					_target = GameObject.Find ("Canvas1/Menu/Button Main/Logo");
				} else {
					_target = GameObject.Find ("MenuPanel/RightMenu/MainMenu/Collapse/Button");
				}
				if (_target != null) {
					LogoImage = _target.GetComponent<Image> ();
				}
			}

			// A LogoIndex of 0 or above the match count leaves the sprite unchanged, and with
			// three matches, 2 picks the second in load order.
			if (LogoImage != null && LogoIndex >= 1 && LogoIndex - 1 < _list.Count) {
				LogoImage.sprite = _list [LogoIndex - 1];
			}

		}

	}
}
