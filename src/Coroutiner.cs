/*
 * Lets code outside a MonoBehaviour run a coroutine. Each call creates a new host object that
 * destroys itself once the coroutine finishes.
 */
using System.Collections;
using UnityEngine;

public class Coroutiner {
  public static Coroutine StartCoroutine(IEnumerator iterationResult) {

    GameObject container = new GameObject("Coroutiner");
    CoroutinerInstance coroutinerInstance = container.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;

    return coroutinerInstance.ProcessWork(iterationResult);
  }
}
