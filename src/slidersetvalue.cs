using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Fills the slider from 0.4 to 1 over about 0.6 s, then hides itself.
/// </summary>
public class slidersetvalue : MonoBehaviour
{

    bool kg;
    float speed;


    void OnEnable()
    {
        this.gameObject.GetComponent<Slider>().value = 0;
        // Starts at 0.4, so the visible fill begins partway.
        speed = 0.4f;
        kg = true;
    }

    void Update()
    {

        if (kg)
        {
            speed += Time.deltaTime;
            if (speed > 1)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.GetComponent<Slider>().value = speed;

            }
        }


    }
}
