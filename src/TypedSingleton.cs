/*
 * Gives each MonoBehaviour subclass a static Instance that searches active objects through
 * NGUITools.FindActive on every access instead of caching. With no match it logs an error and
 * returns null; with several it logs an error but still returns the first found.
 */
using UnityEngine;

public class TypedSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    
	public static T Instance {
        get {
            var managers = NGUITools.FindActive<T>();

            if (managers.Length == 0)
            {
                // FingerPainting alone gets a fallback: when no active one exists, a single
                // FingerPainting under /UI Root (2D), inactive ones included, is returned; zero or
                // several there fall through to the error.
                if (typeof(T) == typeof(FingerPainting))
                {
                    var anyTransform = FindObjectOfType<Transform>();
                    var rootTransform = anyTransform.Find("/UI Root (2D)");
                    if (rootTransform != null)
                    {
                        var childPainting = rootTransform.GetComponentsInChildren<FingerPainting>(true);
                        if (childPainting.Length == 1)
                        {
                            return childPainting[0] as T;
                        }
                    }
                }

                Debug.LogError("Looking for a: " + typeof(T) + " when one does not exist in the scene");
                return null;
            }

            if (managers.Length != 1)
            {
                Debug.LogError("There is not exactly 1 " + typeof(T) + " in the scene, which is a disaster. There are: " + managers.Length);
            }

            return managers[0];
        }
    }
}
