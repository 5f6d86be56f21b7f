/*
 * Holds inspector values for a texture size, textures, play info strings, a play speed and a best
 * value, and checks the a, d and f keys every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class sfqsavetxt : MonoBehaviour
{
    public int h;
    public Image ov;
    public Vector2 texsize;
    public Texture[] texlist;
    public string[] playinfolist;
    public float playspeed;
    public int best;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("a"))
        {
        }
        if (Input.GetKeyDown("d"))
        {
        }
        if (Input.GetKeyDown("f"))
        {
        }
    }
}
