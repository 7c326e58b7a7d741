/*
 * Base for scene objects; CollisionDetected does nothing unless a subclass overrides it.
 */
using UnityEngine;

public abstract class AbstractObjectScene : MonoBehaviour
{
    public virtual void CollisionDetected()
    {
    }
}
