using System;
using UnityEngine;

namespace BelteMex.UnityUI
{
	/// <summary>
	/// A radio group of ButtonSwitch entries: at most one is on. A click on an entry's button selects
	/// it; CurrentIndex is the selected entry (-1: none), and setting it switches that entry on and the
	/// others off.
	/// </summary>
	public class ButtonSelectEffect : MonoBehaviour {

		[Serializable]
		public class ButtonData
		{
			public ButtonSwitch Button;
		}

		public ButtonData[] Buttons;

		int currentIndex = -1;
		public int CurrentIndex
		{
			get { return currentIndex; }
			set
			{
				currentIndex = value;
				for (int i = 0; i < Buttons.Length; i++)
				{
					Buttons[i].Button.On = i == value;
				}
			}
		}

		void Start () {
			for (int i = 0; i < Buttons.Length; i++)
			{
				int index = i;
				Buttons[i].Button.button.onClick.AddListener(() => CurrentIndex = index);
			}
		}
	}
}
