/*
 * Lays out three tap panels around a tap. The centre panel follows the tap's x, clamped so it
 * stays on screen. The left and right panels stretch over the remaining canvas width minus a
 * margin. It can mark one panel and show a hand image on it when that panel is wide enough. Start
 * caches the canvas width, the camera's pixel width and the world x of both screen edges. Every
 * conversion and layout depends on these values, so SetTutorialPanels must run after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanelsManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _tapTapHand;
    [SerializeField]
    private RectTransform _leftTutorialPanel;
    [SerializeField]
    private RectTransform _centerTutorialPanel;
    [SerializeField]
    private RectTransform _rightTutorialPanel;
    [SerializeField]
    private Image _leftTutorialPanelImage;
    [SerializeField]
    private Image _centerTutorialPanelImage;
    [SerializeField]
    private Image _rightTutorialPanelImage;
    [SerializeField]
    private Image _leftTutorialPanelTapTapHandImage;
    [SerializeField]
    private Image _centerTutorialPanelTapTapHandImage;
    [SerializeField]
    private Image _rightTutorialPanelTapTapHandImage;
    [SerializeField]
    private GameObject _leftTutorialPanelMarker;
    [SerializeField]
    private GameObject _centerTutorialPanelMarker;
    [SerializeField]
    private GameObject _rightTutorialPanelMarker;
    /// <summary>
    /// Gap in canvas units taken off each side panel's width; a negative value widens the side
    /// panels.
    /// </summary>
    [Range(-10.0f, 10.0f)]
    [SerializeField]
    private float _panelsMargin = 5.0f;

    /// <summary>
    /// Computed by SetTutorialPanels and read by ShowTapTapHandOnTone; both stay false until the
    /// first layout.
    /// </summary>
    private bool _roomForLeftTapTapHand;
    private bool _roomForRightTapTapHand;
    private float _canvasWidth;
    private float _pixelsWidth;
    private float _worldMinWidth;
    private float _worldMaxWidth;
    private Canvas _tutorialCanvas;

    /// <summary>
    /// A side panel shows its hand only if it is at least 70% as wide as the hand image.
    /// </summary>
    private const float ImageSizeMargin = 0.7f;

    private Canvas TutorialCanvas
    {
        get { return _tutorialCanvas ?? (_tutorialCanvas = GetComponentInParent<Canvas>()); }
    }

    private void Start()
    {
        // Canvas width in canvas units, from the root RectTransform.
        _canvasWidth = ((RectTransform)TutorialCanvas.transform).sizeDelta.x;
        _pixelsWidth = TutorialCanvas.worldCamera.pixelWidth;
        // World x of the left and right screen edges, the span every conversion maps onto.
        _worldMinWidth = TutorialCanvas.worldCamera.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
        _worldMaxWidth = TutorialCanvas.worldCamera.ScreenToWorldPoint(new Vector3(_pixelsWidth, 0, 0)).x;
    }

    public void SetTutorialPanels(Vector2 tapPosition)
    {
        var worldTapPosition = TutorialCanvas.worldCamera.ScreenToWorldPoint(tapPosition);
        // Depth is taken from this object, so only the panel's x follows the tap.
        worldTapPosition.z = transform.position.z;
        var worldWidth = CanvasWidthToWorldWidth(_centerTutorialPanel.sizeDelta.x / 2.0f);

        var centerPanelPosition = _centerTutorialPanel.position;
        // For example, a tap near the left edge puts the centre at _worldMinWidth plus half its
        // width, so the whole panel stays visible.
        centerPanelPosition.x = Mathf.Clamp(worldTapPosition.x, _worldMinWidth + worldWidth, _worldMaxWidth - worldWidth);
        _centerTutorialPanel.position = centerPanelPosition;

        var leftPanelSize = _leftTutorialPanel.sizeDelta;
        // Left width is the centre's canvas x minus half the centre width minus the margin. For
        // example, on a 1080 canvas with a 200-wide centre at 540 and a margin of 5, the left
        // panel is 435 wide.
        leftPanelSize.x = WorldWidthToCanvasWidth(centerPanelPosition.x) - _centerTutorialPanel.sizeDelta.x / 2.0f - _panelsMargin;
        _leftTutorialPanel.sizeDelta = leftPanelSize;

        // With a 100-wide hand image, a side panel needs at least 70 units of width.
        _roomForLeftTapTapHand = !(leftPanelSize.x < _leftTutorialPanelTapTapHandImage.rectTransform.sizeDelta.x * ImageSizeMargin);

        var rightPanelSize = _rightTutorialPanel.sizeDelta;
        // Mirrors the left side, measured from the canvas's right edge; the same example also
        // gives 435.
        rightPanelSize.x = _canvasWidth - WorldWidthToCanvasWidth(centerPanelPosition.x) - _centerTutorialPanel.sizeDelta.x / 2.0f - _panelsMargin;
        _rightTutorialPanel.sizeDelta = rightPanelSize;

        _roomForRightTapTapHand = !(rightPanelSize.x < _rightTutorialPanelTapTapHandImage.rectTransform.sizeDelta.x * ImageSizeMargin);
        // ShowTapPanels also clears all markers and hands, so MarkTapPanel must come after this
        // call.
        ShowTapPanels();
    }

    public void MarkTapPanel(ToneType tapPanelIndex)
    {
        // All markers are cleared first, so at most one stays lit; a tone other than the three
        // leaves none marked.
        _leftTutorialPanelMarker.SetActive(false);
        _centerTutorialPanelMarker.SetActive(false);
        _rightTutorialPanelMarker.SetActive(false);
        switch (tapPanelIndex)
        {
            case ToneType.Lower:
                _leftTutorialPanelMarker.SetActive(true);
                break;
            case ToneType.Same:
                _centerTutorialPanelMarker.SetActive(true);
                break;
            case ToneType.Higher:
                _rightTutorialPanelMarker.SetActive(true);
                break;
        }

        ShowTapTapHandOnTone(tapPanelIndex);
    }

    public void ShowTapTapHandOnTone(ToneType tapPanelIndex)
    {
        switch (tapPanelIndex)
        {
            case ToneType.Lower:
                _leftTutorialPanelTapTapHandImage.gameObject.SetActive(_roomForLeftTapTapHand);
                break;
            case ToneType.Same:
                // The centre hand always shows, since the centre panel keeps its full width.
                _centerTutorialPanelTapTapHandImage.gameObject.SetActive(true);
                break;
            case ToneType.Higher:
                _rightTutorialPanelTapTapHandImage.gameObject.SetActive(_roomForRightTapTapHand);
                break;
        }
    }

    public void ShowTapPanels()
    {
        _leftTutorialPanel.gameObject.SetActive(true);
        _centerTutorialPanel.gameObject.SetActive(true);
        _rightTutorialPanel.gameObject.SetActive(true);
        _leftTutorialPanelMarker.SetActive(false);
        _centerTutorialPanelMarker.SetActive(false);
        _rightTutorialPanelMarker.SetActive(false);
        _leftTutorialPanelTapTapHandImage.gameObject.SetActive(false);
        _centerTutorialPanelTapTapHandImage.gameObject.SetActive(false);
        _rightTutorialPanelTapTapHandImage.gameObject.SetActive(false);
    }

    public void HideTapPanels()
    {
        _leftTutorialPanel.gameObject.SetActive(false);
        _centerTutorialPanel.gameObject.SetActive(false);
        _rightTutorialPanel.gameObject.SetActive(false);
        _leftTutorialPanelMarker.SetActive(false);
        _centerTutorialPanelMarker.SetActive(false);
        _rightTutorialPanelMarker.SetActive(false);
        _leftTutorialPanelTapTapHandImage.gameObject.SetActive(false);
        _centerTutorialPanelTapTapHandImage.gameObject.SetActive(false);
        _rightTutorialPanelTapTapHandImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Proportional scaling. For example, 540 of 1080 pixels on a 1920-wide canvas gives 960.
    /// </summary>
    public float ScreenWidthToCanvasWidth(float screenWidth)
    {
        var scaledUnitFactor = screenWidth / _pixelsWidth;
        return _canvasWidth * scaledUnitFactor;
    }

    public float ScreenWidthToWorldWidth(float screenWidth)
    {
        var scaledUnitFactor = screenWidth / _pixelsWidth;
        // Adds the left edge's world x, so this maps a screen x to a world x rather than a pure
        // width.
        return (_worldMaxWidth - _worldMinWidth) * scaledUnitFactor + _worldMinWidth;
    }

    public float CanvasWidthToWorldWidth(float canvasWidth)
    {
        var scaledUnitFactor = canvasWidth / _canvasWidth;
        // Pure width: scaled by the world span, with no edge offset.
        return (_worldMaxWidth - _worldMinWidth) * scaledUnitFactor;
    }

    public float WorldWidthToCanvasWidth(float worldWidth)
    {
        // Maps a world x position to a canvas x measured from the left edge; SetTutorialPanels
        // passes the centre panel's position here.
        var scaledUnitFactor = (worldWidth - _worldMinWidth) / (_worldMaxWidth - _worldMinWidth);
        return _canvasWidth * scaledUnitFactor;
    }
}
