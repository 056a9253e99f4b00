/*
 * Static wrappers that forward each haptic feedback kind (warning, failure, success, light,
 * medium, heavy and selection) one-to-one to Taptic.
 */
using UnityEngine;

public class HyperHaptic : MonoBehaviour
{
    public static void Warning()
    {
        Taptic.Warning();
    }

    public static void Failure()
    {
        Taptic.Failure();
    }

    public static void Success()
    {
        Taptic.Success();
    }

    public static void Light()
    {
        Taptic.Light();
    }

    public static void Medium()
    {
        Taptic.Medium();
    }

    public static void Heavy()
    {
        Taptic.Heavy();
    }

    public static void Selection()
    {
        Taptic.Selection();
    }
}
