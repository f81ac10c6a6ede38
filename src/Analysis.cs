/*
 * Reports to the game server that the player entered a level. StartLevel starts a coroutine that
 * sends a GET with the level as a query parameter. It logs success only when the response body is
 * exactly "success".
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

public class Analysis : MonoBehaviour
{
    private static Analysis instance;
    public static Analysis Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void StartLevel(int lv)
    {
        StartCoroutine(SubmitStartLevel(lv));
    }

    IEnumerator SubmitStartLevel(int lv)
    {
        string url = Constants.UploadLevelEnterURL + "?level="+lv;
        Debug.Log("SubmitStartLevel url "+url);
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.Send();
        string rawData = www.downloadHandler.text;
        www.Dispose();
        // Any other body, including an empty one, is logged as a failure.
        if (rawData == "success")
        {
            Debug.Log("Successfully submitted start level data to server.");
        }
        else
        {
            Debug.Log("Failed to submit start level data");
        }

    }
}
