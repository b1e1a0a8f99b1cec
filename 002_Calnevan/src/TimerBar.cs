/*
 * Moves a timer bar and turns its color tween on once the bar reaches the countdown height. When
 * the bar moves back above that height, the tween is turned off and the default color comes back.
 * Start must find the child objects before SetBarPosition is called.
 */
using UnityEngine;
using Calnevan.Ui;

public class TimerBar : MonoBehaviour
{
    private GameObject m_BarFill;
    private UI2DSprite m_BarColor;
    private TweenColor m_ColorTween;
    private static Color32 DEFAULT_COLOR = new Color32(248, 167, 37, 255);
    private const float COUNT_DOWN_HEIGHT = -650f;

    // Use this for initialization
    void Start ()
    {
        m_BarFill = transform.Find("clip").Find("bar").gameObject;
        m_BarColor = m_BarFill.GetComponent<UI2DSprite>();
        m_ColorTween = m_BarFill.GetComponent<TweenColor>();
    }

    public void SetBarPosition(Vector2 position)
    {
        m_BarFill.transform.localPosition = position;

        // Example: y = -700 is at or below -650, so the tween is enabled; y = -600 disables it.
        // Repeated calls in the same zone change nothing.
        if (position.y <= COUNT_DOWN_HEIGHT)
        {
            if (!m_ColorTween.enabled)
            {
                m_ColorTween.enabled = true;
            }
        }
        else
        {
            if (m_ColorTween.enabled)
            {
                m_ColorTween.enabled = false;
                m_BarColor.color = DEFAULT_COLOR;
            }
        }
    }
}
