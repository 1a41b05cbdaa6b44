/*
 * Makes a food item draggable onto a plate. A drag starts only when GameManager reports the Idle
 * drag state. The item then records its parent, position and sibling index, and leaves a
 * transparent Image clone in its old slot. On release over the object named PlateName,
 * GameManager.IsCorrect decides whether FoodDropZone places it on the plate or it snaps back, and
 * OnFoodDropped is reported either way. Any other release also snaps back, and the drag state
 * returns to Idle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace GARRETRA.MiniGame.PilihMakan2 {

public class Food : DragHandler {
    [SerializeField]
    string _id;
    [SerializeField]
    Sprite _sprite;
    [SerializeField]
    FoodType _foodType;

    Image _temporary;
    Vector3 _oldPosition;

    Transform _parentTransform;
    int _oldSiblingIndex;

    Vector2 _temporarySize;

    public string Id { get { return _id; } }
    public Sprite Sprite { get { return _sprite; } }
    public FoodType FoodType { get { return _foodType; } }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _sprite = null;
        _temporary = null;
        _parentTransform = null;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (GameManager.Instance.DragState == DragState.Idle)
        {
            GameManager.Instance.DragState = DragState.Drag;

            _parentTransform = transform.parent;
            _oldPosition = transform.localPosition;
            _oldSiblingIndex = transform.GetSiblingIndex();

            _temporarySize = new Vector2(GetComponent<RectTransform>().rect.width, GetComponent<RectTransform>().rect.height);

            base.OnBeginDrag(eventData);

            // The clear clone keeps the food's slot occupied in its parent layout while the food
            // itself is being dragged.
            _temporary = Instantiate(GetComponent<Image>());
            _temporary.color = Color.clear;
            _temporary.transform.SetParent(_parentTransform, false);
            _temporary.transform.localPosition = _oldPosition;
            _temporary.transform.SetSiblingIndex(_oldSiblingIndex);
            _temporary.GetComponent<RectTransform>().rect.Set(0, 0, _temporarySize.x, _temporarySize.y);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        // A food whose drag was ignored in OnBeginDrag has no placeholder and leaves the drag state alone.
        if (_temporary == null) return;

        if(eventData.pointerEnter == null)
        {
            ResetFoodPosition();
        } else if(eventData.pointerEnter.name == GameManager.Instance.PlateName)
        {
            if(GameManager.Instance.IsCorrect(this)) {
                eventData.pointerEnter.GetComponent<FoodDropZone>().PlaceFoodOnPlate(this);
                // A placed food stops receiving pointer raycasts.
                GetComponent<CanvasGroup>().blocksRaycasts = false;
            } else {
                ResetFoodPosition();
            }
            GameManager.Instance.OnFoodDropped(this);
        } else
        {
            ResetFoodPosition();
        }

        GameManager.Instance.DragState = DragState.Idle;
    }

    /// <summary>
    /// This needs the placeholder from OnBeginDrag, which it destroys after restoring the parent,
    /// position and sibling order.
    /// </summary>
    public void ResetFoodPosition()
    {
        transform.SetParent(_parentTransform);
        transform.localPosition = _oldPosition;
        transform.SetSiblingIndex(_oldSiblingIndex);
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        Destroy(_temporary.gameObject);
    }

    /// <summary>
    /// Only stores the values. SetImage must be called to show the new sprite.
    /// </summary>
    public void SetFood(string id, Sprite sprite, FoodType foodType){
        _id = id;
        _sprite = sprite;
        _foodType = foodType;
    }

    public void SetImage()
    {
        GetComponent<Image>().sprite = _sprite;
    }

    public void DestroyFood()
    {
        StartCoroutine(DestroyThis());
    }

    public void OnPointerUp()
    {
        
    }

    public void OnPointerDown()
    {
        
    }

    /// <summary>
    /// The 0.3 s wait outlasts the 0.2 s scale-down tween, so the object disappears after
    /// shrinking. Any leftover placeholder is removed with it.
    /// </summary>
    IEnumerator DestroyThis()
    {
        transform.DOScale(0, 0.2f);
        yield return new WaitForSeconds(0.3f);
        if(_temporary != null) Destroy(_temporary.gameObject);
        Destroy(gameObject);
    }
}
}
