/*
 * Counts down a brick's hit points. At zero or below, it takes the brick out of its stack, turns
 * off its collider, shatters it, may spawn a drop, and plays feedback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrickDestructible : MonoBehaviour
{
    [SerializeField]
    int m_hitPoints;

    public void Hit()
    {
        m_hitPoints--;
        if (m_hitPoints <= 0 )
        {
            Brick brick = GetComponent<Brick>();
            brick.Stack.RemoveBrick(brick);
            brick.GetComponent<Collider2D>().enabled = false;
            GetComponent<FragmentedObject>().FragmentAndDestroy(0.0f, 0.5f, 2.0f, 10.0f, 360.0f, 1080.0f, 0.0f, 0.0f);
            DropGenerator.BrickDestroyed(transform.position);
            HyperHaptic.Light();
            HyperAudio.PlaySfx("break");
        }
    }
}
