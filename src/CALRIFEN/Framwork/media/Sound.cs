/*
 * Downloads an audio clip from a URL in a coroutine and plays it once on Boot.behaviour's
 * GameObject, adding an AudioSource and AudioListener there when missing. A static counter shared
 * by all Sound instances tracks clips still playing. When the last one finishes, both components
 * are destroyed.
 */
using System;
using System.Collections;
using CALRIFEN.Framwork.net;
using CALRIFEN.Framwork.utils;
using UnityEngine;

namespace CALRIFEN.Framwork.media
{
	public class Sound
	{
		private static int count = 0;
		
		public Sound()
		{
		}
		public void play(string url)
		{
            CYBEVIO.Common.Tools.system.ICoroutine.startCoroutine(load(url));
		}
		private IEnumerator load(string url)
		{
			WWW www = new WWW(url);
			yield return www;

			// The count rises only after the download ends, so a pending download does not keep
			// the components alive.
			count++;
            if (CYBEVIO.Common.Tools.system.Boot.behaviour.gameObject.GetComponent<AudioSource>() == null)
            {
                CYBEVIO.Common.Tools.system.Boot.behaviour.gameObject.AddComponent<AudioSource>();
            }
            if (CYBEVIO.Common.Tools.system.Boot.behaviour.gameObject.GetComponent<AudioListener>() == null)
            {
                CYBEVIO.Common.Tools.system.Boot.behaviour.gameObject.AddComponent<AudioListener>();
            }
            CYBEVIO.Common.Tools.system.Boot.behaviour.gameObject.GetComponent<AudioSource>().PlayOneShot(www.GetAudioClip());

            // Waits the clip's length so the counter drops after playback ends, then frees the
            // request.
            yield return new WaitForSeconds(www.GetAudioClip().length);
            www.Dispose();

			onUpdate(null);
		}
		
		private void onUpdate(Message message)
		{
			// With two overlapping sounds the count goes 1, 2. The first end leaves 1 and keeps
			// the components; the second brings it to 0 and removes them.
			if (--count == 0)
			{
                UnityEngine.Object.DestroyImmediate(CYBEVIO.Common.Tools.system.Boot.behaviour.gameObject.GetComponent<AudioSource>());
                UnityEngine.Object.DestroyImmediate(CYBEVIO.Common.Tools.system.Boot.behaviour.gameObject.GetComponent<AudioListener>());
            }
		}
	}
}
