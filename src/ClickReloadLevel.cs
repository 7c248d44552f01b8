/*
 * DoReloadLevel loads the SceneName of the first AssetBundleEncryptedData found in the scene. If
 * there is none, it reloads the active scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClickReloadLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void DoReloadLevel() 
	{
		BelteMex.AssetBundleLib.AssetBundleEncryptedData encryptedData = GameObject.FindObjectOfType<BelteMex.AssetBundleLib.AssetBundleEncryptedData>() ;

		if (encryptedData != null)
		{
			SceneManager.LoadScene(encryptedData.SceneName) ;
		}
		else {
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
