/*
 * Drives frame ticks and mouse events. The owner must call Update every frame; it broadcasts
 * "heartbeat" through Notifier, which the Heartbeat started here forwards to onInput and which
 * Timers depend on. When the left button goes down or up, onInput raycasts from the main camera to
 * find the object hit. The message goes first to the Stage and then down the ancestor chain from
 * root to hit object in the capturing phase. Next the hit object gets it at target, then the chain
 * back up to the root in the bubbling phase, and finally the Stage again. Any listener that calls
 * stopPropagation ends the sequence.
 */
namespace CYBEVIO.Common.Tools.system
{
    using System.Collections.Generic;
    using CALRIFEN.Framwork.display;
    using CALRIFEN.Framwork.utils;
    using UnityEngine;

    public class Boot
    {
        private Heartbeat heartbeat;

        /// <summary>
        /// Storing the behaviour statically lets ICoroutine run coroutines; the last Boot
        /// constructed wins.
        /// </summary>
        public Boot(MonoBehaviour behaviour)
        {
            Boot.behaviour = behaviour;
            this.heartbeat = new Heartbeat();
            this.heartbeat.add("heartbeat", new Listener(this.onInput), EventPhase.BUBBLING_PHASE);
            this.heartbeat.start();
        }

        private void bubble(GameObject display, Message message)
        {
            var bubbleList = this.getBubbleList(display);
            if (bubbleList.Count <= 0)
            {
                message.setPhase(EventPhase.CAPTURING_PHASE);
                Stage.getInstance().notify(message);
                if (!message.getStopped())
                {
                    this.notify(bubbleList[0], message);
                    if (!message.getStopped())
                    {
                        message.setPhase(EventPhase.AT_TARGET);
                        this.notify(bubbleList[0], message);
                        if (!message.getStopped())
                        {
                            message.setPhase(EventPhase.BUBBLING_PHASE);
                            this.notify(bubbleList[0], message);
                            if (!message.getStopped())
                            {
                                Stage.getInstance().notify(message);
                            }
                        }
                    }
                }
            }
            else
            {
                // Capturing: Stage first, then every object from the root down to the hit object.
                message.setPhase(EventPhase.CAPTURING_PHASE);
                Stage.getInstance().notify(message);
                if (!message.getStopped())
                {
                    for (var i = 0; i < bubbleList.Count; i++)
                    {
                        this.notify(bubbleList[i], message);
                        if (message.getStopped())
                        {
                            break;
                        }
                    }
                    if (!message.getStopped())
                    {
                        // The last entry in the chain is the object the ray hit.
                        message.setPhase(EventPhase.AT_TARGET);
                        this.notify(bubbleList[bubbleList.Count - 1], message);
                        if (!message.getStopped())
                        {
                            message.setPhase(EventPhase.BUBBLING_PHASE);
                            // Bubbling walks the same chain in reverse, from the hit object up to
                            // the root, and Stage is notified last.
                            for (var i = bubbleList.Count - 1; i >= 0; i--)
                            {
                                this.notify(bubbleList[i], message);
                                if (message.getStopped())
                                {
                                    break;
                                }
                            }
                            if (!message.getStopped())
                            {
                                Stage.getInstance().notify(message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no main camera or nothing is hit; only 3D Physics colliders
        /// are tested.
        /// </summary>
        private GameObject getDisplayOnInput()
        {
            if (Camera.main)
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    return hit.transform.gameObject;
                }
            }
            return null;
        }
        /// <summary>
        /// Walks the parents upward and then reverses the list, so a hit on Button under Panel
        /// under Canvas yields [Canvas, Panel, Button].
        /// </summary>
        private List<GameObject> getBubbleList(GameObject display)
        {
            var list = new List<GameObject>();
            while (display)
            {
                list.Add(display);
                display = ((display.transform.parent == null) ? null : display.transform.parent.gameObject);
            }
            list.Reverse();
            return list;
        }

        /// <summary>
        /// Objects without a DisplayObject are silently skipped but still count in the chain order.
        /// </summary>
        private void notify(GameObject display, Message message)
        {
            DisplayObject displayObject = display.GetComponent<DisplayObject>();
            if (displayObject != null)
            {
                displayObject.notify(message);
            }
        }

        /// <summary>
        /// Only the left button is handled; if down and up both occur in one frame, only mouseDown
        /// is sent.
        /// </summary>
        private void onInput(Message message)
        {
            string type = string.Empty;
            if (Input.GetMouseButtonDown(0))
            {
                type = "mouseDown";
            }
            else if (Input.GetMouseButtonUp(0))
            {
                type = "mouseUp";
            }
            if (type != string.Empty)
            {
                var displayOnInput = this.getDisplayOnInput();
                var mouseMessage = new Message(type, null);
                // The data is the object hit, or null when nothing was hit.
                mouseMessage.setData(displayOnInput);
                if (displayOnInput)
                {
                    this.bubble(displayOnInput, mouseMessage);
                }
                else
                {
                    // With no hit object, the Stage alone receives all three phases in order.
                    mouseMessage.setPhase(EventPhase.CAPTURING_PHASE);
                    Stage.getInstance().notify(mouseMessage);
                    if (!mouseMessage.getStopped())
                    {
                        mouseMessage.setPhase(EventPhase.AT_TARGET);
                        Stage.getInstance().notify(mouseMessage);
                        if (!mouseMessage.getStopped())
                        {
                            mouseMessage.setPhase(EventPhase.BUBBLING_PHASE);
                            Stage.getInstance().notify(mouseMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without this per-frame call there are no heartbeats, so no input events and no timer
        /// ticks.
        /// </summary>
        public void Update()
        {
            Notifier.notify(new Message("heartbeat", null));
        }

        public static MonoBehaviour behaviour;
    }
}
