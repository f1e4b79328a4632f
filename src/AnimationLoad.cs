/*
 * Survives scene loads and, when enabled while build scene 0 is active, waits timeholding seconds
 * (15 by default) before loading scene 1 and deactivating its object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class AnimationLoad : MonoBehaviour {
	public float timeholding=15f;
	private void Start()
	{
		DontDestroyOnLoad(this.gameObject);	
	}
	private void OnEnable()
	{
		if(SceneManager.GetActiveScene().buildIndex==0)
		{
			StartCoroutine(LoadTheNextScene());
		}
		
	}
	private IEnumerator LoadTheNextScene()
	{
		yield return new WaitForSeconds(timeholding);
		
			SceneManager.LoadScene(1);
		this.gameObject.SetActive(false);
	}
}
