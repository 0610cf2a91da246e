/*
 * Counts down from timer seconds and shows the whole seconds left on timerLabel. Once less than
 * one second remains, it sends OnClick to its own GameObject once; e.g. timer 5 shows 4 down to 0
 * and fires after about four seconds.
 */
using UnityEngine;

public class UIButtonTimer : MonoBehaviour
{
    #region Public properties

    public UILabel timerLabel;
    public int timer = 5;
    #endregion

    #region Private fields
    float m_timer = 5;
    bool timer_enable = true;
    #endregion

    #region MonoBehaviour

    void Start()
    {
        m_timer = timer;        
    }
    void Update()
    {
        if (!timer_enable)
            return;
        m_timer -= Time.deltaTime;
        if (timerLabel != null)
            timerLabel.text = ((int)m_timer).ToString();
        if (m_timer < 1)
        {
            gameObject.SendMessage("OnClick");
            timer_enable = false;
        }
    }
    #endregion
}
