/*
 * Holds one serialized Achievements flag that is set in the Inspector.
 */
using UnityEngine;

public class GameFeatures : MonoBehaviour
{
    [SerializeField]
    private bool Achievements;
}
