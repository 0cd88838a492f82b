/*
 * Shifts this object's world position along x by the given amount.
 */
using UnityEngine;

public class MoveSelector : MonoBehaviour {

    public void MoveFriendPanel(float value)
    {
        Vector3 position = transform.position;
        position.x += value;
        transform.position = position;
    }
}
