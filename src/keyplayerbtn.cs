/*
 * On-screen key: a click appends the key's child Text label to the keyplayermgr input, so the
 * label's current case is what gets typed.
 */
using UnityEngine;
using UnityEngine.UI;
public class keyplayerbtn : MonoBehaviour {

    public keyplayermgr kpm;
    Text t;
	void Start () {
        this.GetComponent<Button>().onClick.AddListener(OnClick);
        t = this.gameObject.transform.Find("Text").GetComponent<Text>();

	}
	
	void OnClick() {

        kpm.setinputtext(t.text);
	}
}
