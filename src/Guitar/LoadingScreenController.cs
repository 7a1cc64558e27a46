using UnityEngine;

namespace Torvotor.Guitar
{
  /// <summary>
  /// Manages loading screen (prefab LoadingScreen)
  /// </summary>
  public class LoadingScreenController : MonoBehaviour
  {
    // loading text
    GameObject bg;
    GameObject loadingText;
    GameObject logo;

    // sprite renderers
    SpriteRenderer bgSprite;
    SpriteRenderer logoSprite;

    Vector3 baseTextPos;
    Color tmpColor;
    Vector3 tmpVector;
    float currentOrtographicSize;

    void Awake()
    {
      DontDestroyOnLoad(this.gameObject);

      bg = transform.FindChild("bg").gameObject;
      bgSprite = bg.GetComponent<SpriteRenderer>();

      loadingText = transform.FindChild("bg/LoadingText").gameObject;

      logo = transform.FindChild("bg/logo").gameObject;
      logoSprite = logo.GetComponent<SpriteRenderer>();

      baseTextPos = loadingText.transform.position;
    }

    void OnEnable()
    {
      StopAllCoroutines();

      bgSprite.color = Color.white;
      logoSprite.color = Color.white;

      gameObject.SetActive(true);
      UpdateScale();
    }

    public void Update()
    {
      if (currentOrtographicSize != GetOrthographicSize())
      {
        UpdateScale();
      }

      transform.position = Camera.main.transform.position;
    }

    /// <summary>
    /// Hide loading screen
    /// </summary>
    public void Hide() {
      Debug.Log("Hide");
      gameObject.SetActive(false);
		}

    /// <summary>
    /// Updates the loading screen scale
    ///
    /// Is called on scene changes and every frame, if camera orgraphic size has changed (for example player changed orientation)
    /// </summary>
    private void UpdateScale()
    {
      transform.position = Camera.main.transform.position;

      currentOrtographicSize = GetOrthographicSize();

      float scaleRatio = currentOrtographicSize / 5.12f; // scale 1 on ortographic size 5.12 (camera resolution)
      tmpVector = Vector3.one;
      tmpVector.x *= scaleRatio;
      tmpVector.y *= scaleRatio;
      if (bg.transform.localScale != tmpVector)
      {
        bg.transform.localScale = tmpVector;
      }
    }

    private static float GetOrthographicSize()
    {
      return Camera.main.orthographicSize;
    }

    public void OnLevelWasLoaded(int level)
    {
      if (isActiveAndEnabled)
      {
        UpdateScale();
      }
    }
  }
}
