using System.Collections;
using Torvotor.Utils;
using UnityEngine;

/// <summary>
/// Root of the metronome: its parts (set in the scene) and the moves of its closed icon.
/// </summary>
public class Metronome : MonoBehaviour
{
    private const float smoothTime = 0.1f;
    private const float arriveDistance = 0.01f;

    public static Metronome Instance;

    public Transform metronomOFF;                                     // the closed metronome's icon
    public Transform closeSide;                                       // where the icon opens and closes
    public Transform metronomeGUI;                                    // the open metronome
    public GameObject backgroundCollider;
    public SpriteRenderer backgroundSpriteRenderer;
    public float locScale = 1f;                                       // scale of the icon

    [HideInInspector]
    public bool outsideScene;
    [HideInInspector]
    public bool metOFFmove;                                           // true while the icon moves
    [HideInInspector]
    public Vector3 tmpMetOFFPosition;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Starts closed: the icon at its stored place, the open metronome and its background hidden.
    /// </summary>
    private void Start()
    {
        MetronomeSettings settings = MetronomeManagerScript.Instance.settings;
        if (settings.beforemetOFFtap)
        {
            // until the icon is first moved, it sits where the metronome closes (as MetronomGUIController does)
            settings.oldmetOFFposition.x = closeSide.localPosition.x;
            settings.oldmetOFFposition.y = closeSide.localPosition.y - AdMobManager.Instance.GetTotalBannerHeightMainCameraUnits();
        }
        metronomOFF.localPosition = settings.oldmetOFFposition;
        metronomOFF.localScale = new Vector3(locScale, locScale, 1f);
        tmpMetOFFPosition = metronomOFF.localPosition;

        closeSide.localScale = Vector3.zero;
        metronomeGUI.localScale = new Vector3(0.01f, 0.01f, 1f);
        backgroundSpriteRenderer.color = new Color(0f, 0f, 0f, 0f);
        backgroundCollider.SetActive(false);
    }

    /// <summary>
    /// Moves the object to the world x (horizontal) or y of the target; metOFFmove is true until it arrives.
    /// </summary>
    public IEnumerator CameraSmoothDampToSettingsPosition(GameObject obj, float target, bool horizontal)
    {
        Transform parent = obj.transform.parent;
        if (horizontal)
        {
            target = (target - parent.position.x) / parent.lossyScale.x;
        }
        else
        {
            target = (target - parent.position.y) / parent.lossyScale.y;
        }
        return SmoothDamp(obj, target, target, horizontal, !horizontal, true);
    }

    /// <summary>
    /// Moves the object's local position to x, y (keeping z); metOFFmove is true until it arrives.
    /// </summary>
    public IEnumerator CameraSmoothDampToSettingsPosition(GameObject obj, float x, float y)
    {
        return SmoothDamp(obj, x, y, true, true, false);
    }

    private IEnumerator SmoothDamp(GameObject obj, float x, float y, bool moveX, bool moveY, bool restingPlace)
    {
        Vector3 position;
        float velocityX = 0f;
        float velocityY = 0f;
        bool arrived;
        metOFFmove = true;
        do
        {
            yield return null;
            position = obj.transform.localPosition;
            arrived = true;
            if (moveX)
            {
                position.x = Mathf.SmoothDamp(position.x, x, ref velocityX, smoothTime);
                arrived = Mathf.Abs(position.x - x) <= arriveDistance;
            }
            if (moveY)
            {
                position.y = Mathf.SmoothDamp(position.y, y, ref velocityY, smoothTime);
                arrived = arrived && Mathf.Abs(position.y - y) <= arriveDistance;
            }
            obj.transform.localPosition = position;
        }
        while (!arrived);

        if (moveX)
        {
            position.x = x;
        }
        if (moveY)
        {
            position.y = y;
        }
        obj.transform.localPosition = position;
        if (restingPlace && obj.transform == metronomOFF)
        {
            // the icon's new place: a tap that opens the metronome keeps it there, and so does the next start
            tmpMetOFFPosition = position;
            MetronomeManagerScript.Instance.settings.oldmetOFFposition = position;
            MetronomeManagerScript.Instance.SaveSettings();
        }
        metOFFmove = false;
    }
}
