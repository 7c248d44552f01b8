/*
 * Scene-wide settings: Awake requests 60 fps, publishes this instance as Settings and passes
 * LanguagePackageName to the language loader. Anything that reads Settings before this Awake runs
 * sees null.
 */
using UnityEngine;
using BelteMex;

public class CustomSetting : MonoBehaviour 
{
	public SeldadorCamMouseCtrl CameraMouseControl;
	public Camera MainCamera;
	public Camera NGUICamera;

	public static CustomSetting Settings
	{
		get;
		private set;
	}
	
	//Data
	public enum LanguageSettingEnum
	{
		ChineseTraditional,
		ChineseSimplified,
		English,
		Japanese,
	}
	
	public LanguageSettingEnum Language = LanguageSettingEnum.ChineseTraditional;
	public string LanguagePackageName = string.Empty;
	
	// Use this for initialization
	void Awake() 
	{
		Application.targetFrameRate = 60;
		Settings = this;
		LanguagePackage.LanguageXmlData.SetProjectLanguagePackageName (LanguagePackageName);
	}
	
	void Start() 
	{
	}
}
