/*
 * A grid cell that exposes its inspector-set x and y indices and a serialized Transform, whose
 * position GameManager uses as a line anchor.
 */
using UnityEngine;

public class Letter : MonoBehaviour
{
    [SerializeField]
    private Transform transform;

    [SerializeField]
    private int xPos;
    [SerializeField]
    private int yPos;

    public Transform GetTransform()
    {
        return this.transform;
    }

    public int GetXPos()
    {
        return this.xPos;
    }

    public int GetYPos()
    {
        return this.yPos;
    }
}
