/*
 * On each enable the slider resets to 0. It then climbs from 0.4 by one unit per second, and after
 * about 0.6 seconds passes 1 and the object deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class slidersetvalue : MonoBehaviour
{

    bool kg;
    float progress;


    void OnEnable()
    {
        this.gameObject.GetComponent<Slider>().value = 0;
        progress = 0.4f;
        kg = true;
    }

    void Update()
    {

        if (kg)
        {
            progress += Time.deltaTime;
            if (progress > 1)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.GetComponent<Slider>().value = progress;

            }
        }


    }
}
