/*
 * Base class for UI panels that form a back chain. SwitchTo opens the next panel, closes this one
 * unless the next is a popup, and records this panel as the next one's BackPanel; Back reverses
 * that step. The static CurrentPanel marks the single panel that reacts to Escape. Each opened
 * panel fades its CanvasGroup alpha from 0 to 1 after a delay, with popups fading faster.
 * Subclasses override Open and Close and call the base versions.
 */
using System;
using UnityEngine;

public class GenericPanel : MonoBehaviour
{
    /// <summary>
    /// Used by the one-argument SwitchTo. It is static, so SetDelay changes it for every panel.
    /// </summary>
    public static float m_fGlobalDelay = 0f;
    /// <summary>
    /// The first panel to run Awake becomes current until a switch changes it.
    /// </summary>
    public static GenericPanel CurrentPanel;
    // The frame whose Escape has been handled, so the panel made current by it does not go back too.
    private static int m_nEscapeFrame = -1;
    public bool isPopup = false;
    public GenericPanel BackPanel;
    /// <summary>
    /// Unscaled seconds since the last Open, compared with m_fDelay before the fade starts.
    /// </summary>
    protected float m_fTime;
    protected float m_fDelay;

    private CanvasGroup canvasGroup;

    public event Action PanelClosed;

    public void SetDelay(float f)
    {
        m_fGlobalDelay = f;
    }

    protected virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            // A CanvasGroup is added when missing so the fade always has something to drive.
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        if (CurrentPanel == null)
        {
            CurrentPanel = this;
        }
    }

    /// <summary>
    /// When the target is a popup, this panel is not closed and stays visible behind it.
    /// </summary>
    public virtual void SwitchTo(GenericPanel Panel)
    {
        Panel.Open(m_fGlobalDelay);
        if (!Panel.isPopup)
        {
            Close();
        }
        Panel.BackPanel = this;
        CurrentPanel = Panel;
    }

    public virtual void SwitchTo(GenericPanel Panel, float fDelay)
    {
        Panel.Open(fDelay);
        if (!Panel.isPopup)
        {
            Close();
        }
        Panel.BackPanel = this;
        CurrentPanel = Panel;
    }

    /// <summary>
    /// PanelClosed is raised before deactivation, so handlers run while the object is still active.
    /// </summary>
    public virtual void Close()
    {
        if (PanelClosed != null)
        {
            PanelClosed();
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets alpha to 0 and restarts the timer; Update then fades the panel in.
    /// </summary>
    public virtual void Open(float fDelay)
    {
        gameObject.SetActive(true);
        canvasGroup.alpha = 0f;
        m_fTime = 0f;
        m_fDelay = fDelay;
    }

    /// <summary>
    /// Leaving a popup only closes it, because the panel under it was never closed. BackPanel must
    /// be set, by SwitchTo or in the inspector. If the panel returned to has no BackPanel of its
    /// own, it is pointed back at this one, so a second Back reopens this panel.
    /// </summary>
    public virtual void Back()
    {
        Close();

        if (!isPopup)
        {
            BackPanel.Open(0f);
        }

        CurrentPanel = BackPanel;

        if (CurrentPanel.BackPanel == null)
        {
            CurrentPanel.BackPanel = this;
        }
    }

    protected virtual void Update()
    {
        m_fTime += Time.unscaledDeltaTime;

        if (CurrentPanel == this && Input.GetKeyDown(KeyCode.Escape) && m_nEscapeFrame != Time.frameCount)
        {
            m_nEscapeFrame = Time.frameCount;
            Back();
        }

        // MoveTowards rates are per unscaled second: popups reach full alpha from 0 in 0.1 s (rate
        // 10) and other panels in 0.25 s (rate 4). Using unscaled time keeps fades running while
        // Time.timeScale is 0.
        if (isPopup)
        {
            if (m_fTime < m_fDelay)
            {
                canvasGroup.alpha = 0f;
            }
            else
            {
                canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, 1f, Time.unscaledDeltaTime * 10f);
            }

        }
        else
        {
            if (m_fTime < m_fDelay)
            {
                canvasGroup.alpha = 0f;
            }
            else
            {
                canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, 1f, Time.unscaledDeltaTime * 4f);
            }
        }

    }

    /// <summary>
    /// An empty hook that subclasses can override to react to numbered commands.
    /// </summary>
    public virtual void OnExternalMethod(int nCommand)
    {
    }
}
