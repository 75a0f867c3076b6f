/*
 * A sprite-based menu button driven by physics raycasts instead of the UI event system. Each frame
 * while Main Canvas is active, it casts a ray from the pointer. When the first hit is this
 * transform, it shows hoveredSprite and invokes onClick on a left press that frame. This needs a
 * collider on this same transform.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class MainMenuButton : MonoBehaviour
{
    [SerializeField]
    private OnClickedEvent m_onClick = new OnClickedEvent();
    public OnClickedEvent onClick => m_onClick;
    
    private SpriteRenderer thisSprite;
    public Sprite hoveredSprite;
    private Sprite normalSprite;
    
    private GameObject MainCanvas;

    void Awake()
    {
        thisSprite = GetComponentInChildren<SpriteRenderer>();
        normalSprite = thisSprite.sprite;
        MainCanvas = GameObject.Find("Main Canvas");
    }

    void Update()
    {
        if(!MainCanvas.activeSelf)
            return;
        Vector2 position;
        if (InputManager.usingTouch)
        {
            // With touch input but no finger down, the ray comes from screen corner (0, 0).
            if(Input.touchCount > 0)
                position = Input.GetTouch(0).position;
            else
                position = new Vector2(0, 0);
        }
        else
            position = Input.mousePosition;

        if(Physics.Raycast(Camera.main.ScreenPointToRay(position), out RaycastHit hit))
        {
            if(hit.transform == transform)
            {
                thisSprite.sprite = hoveredSprite;
                if(Input.GetMouseButtonDown(0))
                {
                    m_onClick.Invoke();
                }
            }
            else
            {
                thisSprite.sprite = normalSprite;
            }
        }
        else
        {
            thisSprite.sprite = normalSprite;
        }
    }


    /// <summary>
    /// A serializable UnityEvent subclass, so listeners can be assigned in the inspector.
    /// </summary>
    [System.Serializable] public class OnClickedEvent : UnityEvent{};
}
