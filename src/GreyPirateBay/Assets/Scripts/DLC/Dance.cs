/*
 * After animation each frame, moves MyLady by the negative of this object's horizontal offset from
 * LinkedListToDanceCenter, ignoring height.
 */
using UnityEngine;

public class Dance : MonoBehaviour
{
    [SerializeField]
    private Transform LinkedListToDanceCenter;
    [SerializeField]
    private Transform MyLady;

    private void Start()
    {
    }

    private void LateUpdate()
    {
        Vector3 vector = base.transform.position - this.LinkedListToDanceCenter.transform.position;
        vector.y = 0f;
        this.MyLady.transform.position -= vector;
    }
}
