/*
 * Hosts one coroutine started by Coroutiner and destroys its own GameObject once the wrapped
 * routine has finished.
 */
using System.Collections;
using UnityEngine;

public class CoroutinerInstance : MonoBehaviour {
  public Coroutine ProcessWork(IEnumerator iterationResult) {
    return StartCoroutine(DestroyWhenComplete(iterationResult));
  }

  public IEnumerator DestroyWhenComplete(IEnumerator iterationResult) {
    // Waits for the whole nested coroutine to run before the destroy line is reached.
    yield return StartCoroutine(iterationResult);
    Object.Destroy(gameObject);
  }
}
