/*
 * Posts a password-grant token request as a form to the configured url when the object starts,
 * then logs either the request error or the response text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class posttest : MonoBehaviour {

    public string url = "https://staging.api.example/token.php";

    public  posttest()
    {
      
    }

    void Start () {

        StartCoroutine(Upload());
      

    }



    IEnumerator Upload()
    {
        WWWForm form = new WWWForm();
        form.AddField("grant_type", "password");
        form.AddField("client_id", "CLIENT_ID_PLACEHOLDER");
        form.AddField("username", "USERNAME_PLACEHOLDER");
        form.AddField("password", "PASSWORD_PLACEHOLDER");

        UnityWebRequest www = UnityWebRequest.Post(url, form);
        // The coroutine resumes only once the request finishes, so isError and the download
        // handler are read after completion.
        yield return www.Send();

        if (www.isError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            byte[] results = www.downloadHandler.data;
        }
        // Disposing releases the request's native resources once the response has been logged.
        www.Dispose();
    }
}
