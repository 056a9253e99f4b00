/*
 * Marker component for the paddle object, with no behaviour of its own.
 */
using UnityEngine;

public class Paddle : MonoBehaviour
{ }
