/*
 * Shows short-lived popups on a UI canvas: a lane number whenever the GameManager reports a
 * crossed lane, or a warning mark on request. Popups come from a recycler that Awake builds over
 * the prefab array, with a starting count of 3, under this object. Both paths project a world
 * point through the main camera and place the popup at that canvas position before passing its
 * text to ScorePopupsPopup. Awake reads GameManager.instance.player, so the GameManager and its
 * player must exist first.
 */
using UnityEngine;

public class ScorePopups : MonoBehaviour
{
    public GameObject[] scorePopupPrefab;
    public RectTransform CanvasRect;
    ObjectRecycler recycler;
    Transform player;

    static ScorePopups _instance;
    /// <summary>
    /// Found on first access and cached; stays null if the scene has no ScorePopups.
    /// </summary>
    public static ScorePopups instance
    {
        get { if ( _instance == null ) _instance = FindObjectOfType<ScorePopups>(); return _instance; }
    }

    void Awake()
    {
        recycler = new ObjectRecycler(scorePopupPrefab, 3, transform);
        player = GameManager.instance.player.transform;
    }

    void OnEnable()
    {
        // Subscribed while enabled; OnDisable removes it.
        GameManager.instance.onCrossedLane += OnCrossedLane;
    }

    void OnDisable()
    {
        GameManager.instance.onCrossedLane -= OnCrossedLane;
    }

    public void PlayVehicleWarningIcon(Vector3 position)
    {
        RectTransform tempObject = recycler.nextFree.GetComponent<RectTransform>();
        if ( tempObject == null )
            return;

        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(position);
        // Viewport coordinates run 0..1 from the bottom-left, so scaling by the canvas size and
        // subtracting half gives an offset from the centre. For example, (0.75, 0.5) on an 800x600
        // canvas becomes (600-400, 300-300) = (200, 0).
        Vector2 WorldObject_ScreenPosition = new Vector2(
            ((ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
            ((ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));

        tempObject.anchoredPosition = WorldObject_ScreenPosition;
        tempObject.localScale = Vector3.one;
        tempObject.GetComponent<ScorePopupsPopup>().Play("!!!");
    }

    void OnCrossedLane(int lane, int best, bool newBest)
    {
        if ( lane == 0 )
            return;
        string colorString = lane.ToString();
        // A new best wraps the number in a rich-text colour tag so the Text shows it highlighted;
        // otherwise the plain number is shown.
        if ( newBest )
        {
            colorString = "<color=\"#FFD250FF\">" + lane.ToString() + "</color>";
        }
        RectTransform tempObject = recycler.nextFree.GetComponent<RectTransform>();
        if ( tempObject == null )
            return;

        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(player.position);
        Vector2 WorldObject_ScreenPosition = new Vector2( 
            ((ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)), 
            ((ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));

        tempObject.anchoredPosition = WorldObject_ScreenPosition;
        tempObject.localScale = Vector3.one;
        tempObject.GetComponent<ScorePopupsPopup>().Play(colorString);
    }

    public void DoDisable()
    {
        gameObject.SetActive(false);
    }
}
