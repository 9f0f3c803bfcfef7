/*
 * Moves the object up scrollSpeed per frame, resetting to origin once y exceeds 30.
 */
using UnityEngine;

public class NoiseScroll : MonoBehaviour
{
    public float scrollSpeed = 0.1f;

    void Update()
    {
        transform.position += new Vector3(0, scrollSpeed);

        if(transform.position.y > 30)
        {
            transform.position = Vector2.zero;
        }
    }
}
