using UnityEngine;

namespace DalroRo.Standard
{
	/// <summary>
	/// The per-build configuration that the ArtitectureConfig resource carries: how the program is
	/// built (on its own, hosted by a menu program, or loaded as an asset bundle), which logo it
	/// shows, and the settings of its security notice.
	/// </summary>
	public class ArtitectureType : MonoBehaviour {

		public enum Artitecture
		{
			Independent,
			Dependent,
			AssetBundle
		}

		public Artitecture Type;
		/// <summary>
		/// 1-based logo choice, read in AssetBundle builds.
		/// </summary>
		public int LogoIndex = 1;
		public SecurityMessageDialog.LanguageType Language;
		public bool ShowWebSite;
		public string WebSite;
		public SecurityMessageDialog.MessageType MessageType;
		public bool WithButton;
		public float Seconds;
	}
}
