/*
 * Cycles a saved integer setting through a row of icons. OnEnable reads the value stored under the
 * serialized key and shows only the matching icon. Toggle advances the value, wraps it at the icon
 * count, redraws the icons and writes the value back.
 */
using UnityEngine;
using UnityEngine.Experimental.GlobalIllumination;


public class ButtonToggle : MonoBehaviour
{
    [SerializeField]
    private string m_saveDataId;
    [SerializeField]
    private GameObject[] m_icons;

    private int m_value;

    private void OnEnable()
    {
        m_value = GALRINOR.SaveData.GetIntValue(m_saveDataId, 0);
        
        Set(m_value);
    }

    public void Toggle()
    {
        // With three icons the value goes 0, 1, 2 and then wraps to 0.
        m_value = (m_value + 1) % m_icons.Length;
        Set(m_value);
        GALRINOR.SaveData.SetIntValue(m_saveDataId, m_value, true);
    }

    private void Set(int value)
    {
        for (int i = 0; i < m_icons.Length; i ++)
        {
            if(i == value)
            {
                m_icons[i].SetActive(true);
            }
            else
            {
                m_icons[i].SetActive(false);
            }
        }
    }
}
