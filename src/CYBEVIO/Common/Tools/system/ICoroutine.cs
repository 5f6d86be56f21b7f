/*
 * Static helpers that start and stop coroutines on Boot.behaviour, so classes that are not
 * MonoBehaviours can use coroutines. A Boot must be constructed first.
 */
namespace CYBEVIO.Common.Tools.system
{
    using System.Collections;
    using UnityEngine;

    public class ICoroutine
    {
        public static Coroutine startCoroutine(IEnumerator routine)
        {
            return Boot.behaviour.StartCoroutine(routine);
        }
        public static Coroutine startCoroutine(string methodName, object value = null)
        {
            return Boot.behaviour.StartCoroutine(methodName, value);
        }

        /// <summary>
        /// Stopping by IEnumerator needs the same instance that was passed to startCoroutine.
        /// </summary>
        public static void stopCoroutine(IEnumerator routine)
        {
            Boot.behaviour.StopCoroutine(routine);
        }
        public static void stopCoroutine(string methodName)
        {
            Boot.behaviour.StopCoroutine(methodName);
        }
    }
}
