/*
 * Forwards a press to UIController, using this GameObject's name as the button identifier.
 */
using UnityEngine;
using UnityEngine.UI;

public class HyperUIButton : MonoBehaviour
{
    public void HyperButtonPressed()
    {
        UIController.ButtonPressed(name);
    }
}
