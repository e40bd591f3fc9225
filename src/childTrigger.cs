using UnityEngine;
using UnityEngine.Rendering.VirtualTexturing;

#region underline general behaviours
/// <summary>
/// both the bubble and its triggers contain colliders.
/// When player character hits the bubble (and the colliders because why not); 
/// the child triggers tell the higher level bubble script that there was something entered the context, and the bubble physically acts on that.
/// </summary>
#endregion

public class childTrigger : MonoBehaviour
{
    //references for separate script bubble
    public bubble parentScript;

    /// <summary>
    /// Every entering object is forwarded. The parent bubble pushes it only if it has a
    /// Rigidbody2D. parentScript must be assigned.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //attached gameobject triggers(during trigger entering) an action on the parent
        parentScript.ChildTriggerEnter(collision.gameObject);
    }
}
