/*
 * Settings panel for network values kept in PlayerPrefs. On first run it seeds port 6666, an empty
 * password and a limit of 30. Each enable shows the local IP and the stored values as field
 * placeholders. savesetting writes only the fields that pass its checks.
 */
using UnityEngine;
using UnityEngine.UI;
public class saveunetsetting : MonoBehaviour
{
    [SerializeField]
    Text ip;

    [SerializeField]
    InputField port;

    [SerializeField]
    InputField password;

    [SerializeField]
    InputField maxcount;

    void Start()
    {
        // Seeding happens only when the unetport key is absent. Both branches then refresh the
        // display.
        if (!PlayerPrefs.HasKey("unetport"))
        {
            PlayerPrefs.SetInt("unetport", 6666);
            PlayerPrefs.SetString("unetpassword", string.Empty);
            PlayerPrefs.SetInt("unetmaxcount", 30);
            reset();
        }
        else
        {
            reset();
        }


    }

    void OnEnable()
    {
        reset();
    }

	public void savesetting()
    {
		// The port is saved only when above 1000: 8080 is kept, while 80 leaves the stored value
		// as it is. Non-numeric text makes int.Parse throw.
		if(!string.IsNullOrEmpty(port.text) && int.Parse(port.text) >1000)
        {
			PlayerPrefs.SetInt ("unetport", int.Parse (port.text));
        }
		// A blank field still passes this check, so saving stores an empty password.
		if(password.text != null )
		{
			PlayerPrefs.SetString ("unetpassword", password.text);
		}

		if(!string.IsNullOrEmpty(maxcount.text))
		{
			PlayerPrefs.SetInt ("unetmaxcount", int.Parse (maxcount.text));
		}
	}

    void reset()
    {
        ip.text = "本机ip地址：" + Network.player.ipAddress;
        port.placeholder.GetComponent<Text>().text = PlayerPrefs.GetInt("unetport").ToString();
        password.placeholder.GetComponent<Text>().text = PlayerPrefs.GetString("unetpassword");
        maxcount.placeholder.GetComponent<Text>().text = PlayerPrefs.GetInt("unetmaxcount").ToString();
    }

	public void close()
	{

		this.gameObject.SetActive (false);
	}
}
