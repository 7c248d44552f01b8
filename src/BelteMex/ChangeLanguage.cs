/*
 * Fills a Unity UI Text with the localized string for TextDataID. Start blanks the text, and
 * Update retries the lookup every frame while the text is still empty, which covers language data
 * that arrives after startup.
 */
using UnityEngine;
using System.Collections.Generic;
using LanguagePackage;

namespace BelteMex
{
	public class ChangeLanguage : MonoBehaviour 
	{
		public enum UIType
		{
			NGUI,
			UnityUI_4_6,
		}

		public UIType UITypeOption;
		public bool DataLoaded;
		public bool DataChanged;
		public int TextDataID = -1;
		public List<string> TextData = new List<string>();

		void Start () 
		{
			if (UITypeOption == UIType.NGUI)
			{
			}
			else if (UITypeOption == UIType.UnityUI_4_6)
			{
				UnityUIText = GetComponent<UnityEngine.UI.Text>();
				if (UnityUIText != null)
				{
					UnityUIText.text = string.Empty;
				}
			}
		}

		// Update is called once per frame
		void Update () 
		{
			if (UITypeOption == UIType.NGUI)
			{
			}
			else if (UITypeOption == UIType.UnityUI_4_6)
			{
				// Once a non-empty string has been written this check fails, so the lookup stops.
				if (UnityUIText != null && UnityUIText.text == string.Empty)
				{
					string str = LanguageXmlData.QuickGet(TextDataID);
					if (str != string.Empty)
					{
						UnityUIText.text = str;
					}
				}
			}
		}

		private UnityEngine.UI.Text UnityUIText;
	}
}
