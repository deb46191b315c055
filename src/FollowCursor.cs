/*
 * Moves a UI element to the mouse every frame by turning the screen point into the canvas's local
 * space and adding a fixed offset.
 */
using UnityEngine;

public class FollowCursor : MonoBehaviour
{
    [SerializeField]
    private Vector2       _offset;
    private RectTransform _transform;
    [SerializeField]
	private RectTransform _canvasTransform;

    private float         _multiplier;

    void Start()
    {
        _transform = GetComponent<RectTransform>();

        // This is the inverse of the canvas x scale, so dividing by it below scales local
        // coordinates back down; for example, scale 0.5 gives 2, and local 100 becomes 50.
        _multiplier = (1 / _canvasTransform.localScale.x);
    }

    void Update()
    {
        Vector2 pos;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasTransform, Input.mousePosition,
                                                                Camera.main, out pos);

        _transform.position = new Vector3((pos.x + _offset.x)  / _multiplier,
                                          (pos.y + _offset.y) / _multiplier, 0f);
    }
}
