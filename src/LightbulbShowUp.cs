/*
 * Makes an object pop into view. Start shrinks it to zero scale, moves it Ymv units below its
 * place, and calls lightbulb. After DelayTime, LightBuleMV tweens the object back up to its saved
 * position and scale with an elastic ease. With IsIconl set, this object is animated. Otherwise
 * light is animated, and so is Light2 when lightOP is set; both stay inactive until the delay has
 * passed.
 */
using UnityEngine;
using System.Collections;

public class LightbulbShowUp : MonoBehaviour {

	public float Mtime;
	public float Ymv;
	public float DelayTime;
	public GameObject light;
	public bool lightOP;
	public GameObject Light2;
	public bool IsIconl;
	/// <summary>
	/// Index 0 holds the original scale and position; index 1 holds the hidden zero scale and the
	/// lowered position.
	/// </summary>
	private Vector3[] sca=new Vector3[2];
	private Vector3[] pos=new Vector3[2];

	void Start () {

		if(!IsIconl){
			pos[0]=light.transform.position;
			pos[1]=new Vector3(pos[0].x,pos[0].y-Ymv,pos[0].z);
			
			sca[0]=light.transform.localScale;
			sca[1]=new Vector3(0,0,0);
			
			light.transform.localScale=sca[1];
			light.transform.position=pos[1];

			if(lightOP){
				Light2.SetActive(false);
			}
			light.SetActive(false);
			
			lightbulb();
		}
		else{

			pos[0]=this.transform.position;
			pos[1]=new Vector3(pos[0].x,pos[0].y-Ymv,pos[0].z);
			
			sca[0]=this.transform.localScale;
			sca[1]=new Vector3(0,0,0);
			
			this.transform.localScale=sca[1];
			this.transform.position=pos[1];

			lightbulb();
		}
	}
	
	void Update () {
		
	}

	public IEnumerator LightBuleMV(){

		yield return new WaitForSeconds(DelayTime);

		if(!IsIconl){
			if(lightOP){
				Light2.SetActive(true);
				
				// Light2 takes light's saved scale and position, not its own.
				Light2.transform.localScale=sca[1];
				Light2.transform.position=pos[1];
				
				iTween.MoveTo(Light2, iTween.Hash("y", pos[0].y, "time", Mtime,"easetype",iTween.EaseType.easeOutElastic));
				iTween.ScaleTo(Light2, iTween.Hash("scale", sca[0], "time", Mtime,"easetype",iTween.EaseType.easeOutElastic));
				
				
			}
			light.SetActive(true);
			
			light.transform.localScale=sca[1];
			light.transform.position=pos[1];
			
			iTween.MoveTo(light, iTween.Hash("y", pos[0].y, "time", Mtime,"easetype",iTween.EaseType.easeOutElastic));
			iTween.ScaleTo(light, iTween.Hash("scale", sca[0], "time", Mtime,"easetype",iTween.EaseType.easeOutElastic));
		}
		else{
			this.transform.localScale=sca[1];
			this.transform.position=pos[1];
			
			iTween.MoveTo(this.gameObject, iTween.Hash("y", pos[0].y, "time", Mtime,"easetype",iTween.EaseType.easeOutElastic));
			iTween.ScaleTo(this.gameObject, iTween.Hash("scale", sca[0], "time", Mtime,"easetype",iTween.EaseType.easeOutElastic));
		}
	}

	public void lightbulb(){
		// Starts LightBuleMV by its name as a string, so renaming that coroutine breaks this call.
		StartCoroutine("LightBuleMV");
	}
}
