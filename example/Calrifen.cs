// The part an app that uses the in-house framework (CALRIFEN) writes for it: the behaviour that owns
// Boot and sends its heartbeat, and the "Calrifen" scene's board of draggable keys, loader list and
// sound.
using CALRIFEN.Framwork.display;
using CALRIFEN.Framwork.loading;
using CALRIFEN.Framwork.media;
using CALRIFEN.Framwork.net;
using CALRIFEN.Framwork.utils;
using CYBEVIO.Common.Tools.system;
using RENRITIA.Common;
using UnityEngine;

namespace Example
{
    /// <summary>Creates the Boot in Awake and calls its Update every frame. One Boot for the run,
    /// as a second would route each press twice.</summary>
    public class BootOwner : MonoBehaviour
    {
        static Boot boot;

        void Awake()
        {
            boot = boot ?? new Boot(this);
            Boot.behaviour = this;
        }

        void Update()
        {
            boot.Update();
        }
    }

    /// <summary>A press on a key drags it; prints what the stage gets, where the dragged key moves
    /// (and its position on release), the loaded files' sizes and when the sound plays.</summary>
    public class CalrifenBoard : MonoBehaviour
    {
        GameObject dragged;
        Vector3 at;
        bool sounding;

        void Start()
        {
            foreach (Transform key in transform)
            {
                key.GetComponent<DisplayObject>().add("mouseDown", m =>
                {
                    dragged = key.gameObject;
                    at = key.position;
                    dragged.AddComponent<Dragger>();
                });
            }
            Stage.getInstance().add("mouseDown", onStage);
            Stage.getInstance().add("mouseUp", onStage);

            var list = new LoaderList();
            foreach (string name in new[] { "blank.png", "tick.wav" })
            {
                list.addChild(new LoaderItem(Default_C.url + "files/" + name));
            }
            list.add("complete", m =>
            {
                for (int i = 0; i < list.numChildren; i++)
                {
                    Debug.Log("[calrifen] loaded " + list.getChildByIndex(i).getURL() + ": " + ((ILoader)list.getChildByIndex(i).getData()).bytes.Length + " bytes");
                }
            });
            list.load();
            new Sound().play(Default_C.url + "files/tick.wav");
        }

        void onStage(Message message)
        {
            string line = "[calrifen] " + message.getType() + " " + (message.getData() as GameObject)?.name;
            if (message.getType() == "mouseUp" && dragged != null)
            {
                line += " " + dragged.transform.position;
                dragged = null;
            }
            Debug.Log(line.TrimEnd());
        }

        void Update()
        {
            AudioSource source = Boot.behaviour.GetComponent<AudioSource>();
            if (sounding != (source != null && source.isPlaying))
            {
                sounding = !sounding;
                Debug.Log("[calrifen] sound " + (sounding ? "playing" : "ended"));
            }
        }

        void LateUpdate()
        {
            if (dragged != null && !dragged.transform.position.Equals(at))
            {
                at = dragged.transform.position;
                Debug.Log("[calrifen] drag " + dragged.name + " " + at);
            }
        }

        void OnDestroy()
        {
            Stage.getInstance().remove("mouseDown", onStage);
            Stage.getInstance().remove("mouseUp", onStage);
        }
    }
}
