/*
 * Holds a brick's serialized height and shadow sprite, along with the stack it belongs to, which
 * the stack sets when the brick is added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Brick : MonoBehaviour
{
    [SerializeField]
    float m_height;
    [SerializeField]
    Sprite m_shadow;

    BricksStack m_stack;


    public float Height { get { return m_height; } }

    public Sprite Shadow { get { return m_shadow; } }

    public BricksStack Stack { get {return m_stack; } set { m_stack = value; } }
}
