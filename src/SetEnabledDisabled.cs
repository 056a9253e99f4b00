/*
 * On Awake, deactivates every assigned object in the disable list and then activates every object
 * in the enable list, skipping null entries. An object in both lists ends up active because
 * enabling runs second.
 */
using UnityEngine;


public class SetEnabledDisabled : MonoBehaviour
{
    [SerializeField] private GameObject[] m_disable;
    [SerializeField] private GameObject[] m_enable;

    private void Awake()
    {
        for(int i = 0; i < m_disable.Length; i ++)
        {
            if(m_disable[i] != null)
            {
                m_disable[i].SetActive(false);
            }
        }

        for (int i = 0; i < m_enable.Length; i++)
        {
            if (m_enable[i] != null)
            {
                m_enable[i].SetActive(true);
            }
        }
    }
}
