/*
 * Plays an intro video and, after its length, either shows the loading page and hides the video
 * panel after timeholding seconds, or quits. It quits when GoToNextLevel is off or the active
 * scene is not build index 0. Escape starts the same step early, and iscall limits that to one
 * press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class VideoManager : MonoBehaviour
{
    [Header("Video System")]
    [Space]
    public GameObject LoadingPage;
    public GameObject VideoPanel;
    public bool GoToNextLevel;
    [Space]
    public VideoPlayer video_player;
    public float timeholding;
    public int sceneload;
    bool iscall;


    private void Start()
    {
        StartCoroutine(AccessLoadingpage());
    }
    private IEnumerator AccessLoadingpage()
    {
        // Waits the video's length in seconds, as read at Start.
        yield return new WaitForSeconds((float)video_player.length);
        video_player.Stop();
        if(GoToNextLevel)
        {
            StartCoroutine(ShowLoadingPage());
        }
        else
        {
            Application.Quit();
        }
        
    }

    private IEnumerator ShowLoadingPage()
    {
        video_player.Stop();
        LoadingPage.SetActive(true);
        // The loading page stays over the video for timeholding seconds before the panel hides;
        // outside scene 0 this quits instead.
        if(SceneManager.GetActiveScene().buildIndex==0)
        {
            yield return new WaitForSeconds(timeholding);
            VideoPanel.SetActive(false);
        }
        else
        {
            Application.Quit();
        }
        
    }
    public void Sceneload()
    {
        // Skipping ends the video's timer, so the step doesn't run a second time.
        StopAllCoroutines();
        StartCoroutine(ShowLoadingPage());
    }
    private void Update()
    {
        if( Input.GetKeyDown(KeyCode.Escape) && !iscall)
        {
            iscall=true;
            if(GoToNextLevel && SceneManager.GetActiveScene().buildIndex==0)
            {
                 Sceneload();
            }
            else
            {
                Application.Quit();
            }
        }
    }
    
    
}
