/*
 * Lets the player drag and pinch-zoom a map panel inside the canvas. Start computes position
 * limits from the panel and canvas sizes. A one-finger drag moves the panel and clamps it hard to
 * those limits; a two-touch drag changes the CanvasScaler's reference height and recomputes the
 * limits. Releasing a drag tweens the panel inside limits narrowed by offsetX and offsetY, and
 * FocusOnPosition centers a given point the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Frictionless;

public class MapController : MonoBehaviour,IBeginDragHandler,IDragHandler, IEndDragHandler {

	public float offsetX,offsetY,time;
	private float _width;
	private float _height;

	private float _minX;
	private float _maxX;
	private float _minY;
	private float _maxY;
	private Vector3 _pos;

	private float MIN_SIZE = 480;
	private float MAX_SIZE = 900;
	public RectTransform canvas;
	private RectTransform _rTRans;
	[SerializeField]
	private CanvasScaler scaler;
	/// <summary>
	/// Caches the RectTransform on first access; the cast yields null if the object has no
	/// RectTransform.
	/// </summary>
	private RectTransform rectTransform{
		get{
			if(_rTRans == null){
				_rTRans = transform as RectTransform;
			}

			return _rTRans;
		}
	}

	private void Start() {
		CalculateResolution();
	}

	public void FocusOnPosition(Transform pointInterest){
		rectTransform.DOKill();
		// Negating the target's local position moves that point to the panel's origin; the tweened
		// clamp then keeps the panel's edges in view.
		rectTransform.localPosition = pointInterest.localPosition * -1;
		ClampOffsetPosition();
	}
	public void OnBeginDrag(PointerEventData eventData) {
		// Stops any running settle tween so that it does not fight the drag.
		rectTransform.DOKill();
	}

	public void OnDrag(PointerEventData eventData)
	{
		if(CheckZoomCondition()){
			ZoomPinch();
		}else{
			MoveDelta(eventData.delta);
			ClampPosition();
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		ClampOffsetPosition();
	}


	private void MoveDelta(Vector3 delta){
		// Scales the drag by canvas height over 480; with a canvas 960 high, a 10-pixel drag moves
		// the panel 20 units.
		rectTransform.localPosition += delta*canvas.rect.height/MIN_SIZE;
	}

	private void ClampPosition()
	{
		_pos = rectTransform.localPosition;
		_pos.Set(Mathf.Clamp(_pos.x,_minX,_maxX),Mathf.Clamp(_pos.y,_minY,_maxY),_pos.z);
		rectTransform.localPosition = _pos;
	}
	private void ClampOffsetPosition()
	{
		_pos = rectTransform.localPosition;
		// Offsets shrink the range on both sides, so with limits of ±500 and an offsetX of 50 the
		// panel settles within ±450, over time seconds with an overshooting ease.
		_pos.Set(Mathf.Clamp(_pos.x,_minX+offsetX,_maxX-offsetX),Mathf.Clamp(_pos.y,_minY+offsetY,_maxY-offsetY),_pos.z);
		rectTransform.DOLocalMove(_pos,time).SetEase(Ease.OutBack);
	}

	private void CalculateResolution()
	{
		_width = rectTransform.rect.width;
		_height = rectTransform.rect.height;
		// Each limit is half the size difference: a 2000-wide panel in a 1000-wide canvas may move
		// from -500 to 500 in x.
		_maxX = _width/2 - canvas.rect.width/2;
		_minX = -_maxX;
		_maxY = _height/2 - canvas.rect.height/2;
		_minY = -_maxY;
	}

	private void ZoomPinch(){
		Touch touch0 = Input.GetTouch(0);
		Touch touch1 = Input.GetTouch(1);
		
		Vector2 touch0Prev = touch0.position - touch0.deltaPosition;
		Vector2 touch1Prev = touch1.position - touch1.deltaPosition;
		
		float prevMagnitude = (touch0Prev - touch1Prev).magnitude;
		float currentMagnitude = (touch0.position - touch1.position).magnitude;
		
		// Fingers moving apart make difference negative, which lowers the reference height; the
		// result stays between 480 and 900.
		float difference = prevMagnitude - currentMagnitude ;

		Vector2 reso = scaler.referenceResolution;
		scaler.referenceResolution = new Vector2(reso.x,Mathf.Clamp(reso.y + difference,MIN_SIZE,MAX_SIZE));
		
		// Reports the zoom as reference height over 480, a value from 1 to 1.875.
		ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new ZoomMapMessage{ZoomSize = scaler.referenceResolution.y/MIN_SIZE});
		CalculateResolution();
		ClampPosition();
	}

	private bool CheckZoomCondition(){
		// Exactly two touches switch the drag to pinch-zoom, which reads touches 0 and 1.
		return Input.touchCount == 2;
	}
}
