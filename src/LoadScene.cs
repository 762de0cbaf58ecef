/*
 * Loads the scene named by sceneName as soon as this component starts.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour {

	public string sceneName;
	
	void Start () {
		Application.LoadLevel (sceneName);
	}
	
}
