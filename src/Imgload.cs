/*
 * Shows a spinning loading indicator while the Loading event's "loadbool" argument is true. The
 * same value enables this Image, shows the child object and turns rotation on or off. The listener
 * is removed when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
public class Imgload : MonoBehaviour {

    [SerializeField]
    private GameObject img;

    bool isload;

    float t;

	void Start () {

        // Everything starts hidden until the first Loading event arrives.
        GetComponent<Image>().enabled=false;
        isload = false;
        img.SetActive(false);
        EventManager.instance.addEventListener(CustomEventObj.Loading,gameObject,"loading");
	}

    void OnDestroy()
    {
        EventManager.instance.removeEventListener(CustomEventObj.Loading,gameObject);
    }

    /// <summary>
    /// The event must carry a boolean under "loadbool", or the casts fail.
    /// </summary>
    void loading(CustomEventObj evt)
    {
        Debug.Log("事件值：" + (bool)evt.arguments["loadbool"]);
        GetComponent<Image>().enabled=(bool)evt.arguments["loadbool"];
        isload = (bool)evt.arguments["loadbool"];
        img.SetActive((bool)evt.arguments["loadbool"]);
    }

    void Update()
    {
        if (isload)
        {
            // Rotate(axis, angle) turns the image 3 degrees each frame about the z axis. t only
            // sets the axis direction, which is negative after the first frame, so the spin speed
            // follows the frame rate.
            t -= Time.deltaTime;
            img.transform.Rotate(new Vector3(0, 0, t), 3);
        }
    }

}
