using UnityEngine;

/// <summary>
/// Any object will self-destruct if it is not visible to the camera at the moment.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class DestroyOnBecomeInvisible : MonoBehaviour {

    /// <summary>
    /// The object is removed the first time it leaves every camera's view, and that includes the
    /// scene view in the editor.
    /// </summary>
    private void OnBecameInvisible() {
        Destroy(gameObject);
    }

}
