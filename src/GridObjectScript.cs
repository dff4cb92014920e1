/*
 * Sizes and places one grid sprite relative to the camera view, and animates its alpha after taps,
 * but only while GameData.m_bIntervalVersion is set. GameData.m_nGridMode picks the effect: 0
 * flashes briefly and then fades out, 1 stays hidden for a moment and then slowly rises toward
 * 0.1, and any other value holds 0.2. SetTransform sets scale, position and colour and restarts
 * the effect through OnTapEvent, while Update writes the colour every frame.
 */
using UnityEngine;

public class GridObjectScript : MonoBehaviour
{
    private bool m_bUp = false;
    private SpriteRenderer m_sr;
    private Color m_color;
    private Vector3 m_pos;

    private float m_fTime = 0f;

    private void Awake()
    {
        m_sr = GetComponent<SpriteRenderer>();
        m_color = m_sr.color;
        m_sr.color = m_color;
    }

    // Use this for initialization
    private void Start()
    {
        m_fTime = 0f;
    }

    public void SetTransform(float fPosX, float fPosY, float fScaleX, float r, float g, float b)
    {
        // The height covers the camera's whole orthographic view, and the width follows the screen
        // aspect times fScaleX. For example, with size 5 on a 1080x1920 screen, the height is 10,
        // the width 5.625, and fScaleX 0.25 gives 1.40625. Dividing by the sprite bounds turns
        // these world sizes into scale. Only red, green and blue are replaced; alpha is kept.
        float fWorldScreenHeight = Camera.main.orthographicSize * 2.0f;
        float fWorldScreenWidth = fWorldScreenHeight / Screen.height * Screen.width;
        fWorldScreenWidth *= fScaleX;
        transform.localScale = new Vector3(fWorldScreenWidth / m_sr.sprite.bounds.size.x, fWorldScreenHeight / m_sr.sprite.bounds.size.y, 1);
        m_pos.x = fPosX;
        m_pos.y = fPosY;
        transform.position = m_pos;
        m_color.r = r;
        m_color.g = g;
        m_color.b = b;
        OnTapEvent();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!GameData.m_bIntervalVersion) return;
        m_fTime += Time.deltaTime;
        if (GameData.m_nGridMode == 0)
        {
            if (m_bUp)
            {
                // The Lerp heads toward 1 but is clamped at a 0.1 peak, which then starts the
                // fade. At 60 fps alpha goes 0.05, then about 0.098, then over 0.1, so the flash
                // peaks on the third frame.
                m_color.a = Mathf.Lerp(m_color.a, 1.0f, 3.0f * Time.deltaTime);
                
                if(m_color.a >= 0.1f)
                {
                    m_color.a = 0.1f;
                    m_bUp = false;
                }
            }
            else
            {
                m_color.a = Mathf.Lerp(m_color.a, 0f, 1.0f * Time.deltaTime);
            }
        }
        else if (GameData.m_nGridMode == 1)
        {
            // In mode 1 the sprite stays hidden until 0.75 s after the last tap, then eases toward
            // 0.1.
            if (m_fTime > 0.75f)
            {
                m_color.a = Mathf.Lerp(m_color.a, 0.1f, 0.5f * Time.deltaTime);
            }
            else
            {
                m_color.a = 0f;
            }
        }
        else
        {
            m_color.a = 0.2f;
        }

        m_sr.color = m_color;
    }

    public void OnTapEvent()
    {
        if (!GameData.m_bIntervalVersion) return;
        // Restarting the timer here is what makes mode 1 hide the sprite again for 0.75 s.
        m_fTime = 0f;
        if (GameData.m_nGridMode == 0)
        {
            m_color.a = 0f;
            m_bUp = true;
        }
        else if (GameData.m_nGridMode == 1)
        {
            m_color.a = 0f;
        }
        else
        {
            m_color.a = 0.2f;
        }
    }
}
