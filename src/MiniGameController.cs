/*
 * Provides a RunMiniGame entry that only writes a log message.
 */
using UnityEngine;

public class MiniGameController : MonoBehaviour
{
    public void RunMiniGame()
    {
        Debug.Log("Mini game start");
    }
}
