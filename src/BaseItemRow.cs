/*
 * Animates a list row between its normal, edit and delete-confirm layouts and plays its removal.
 * Start records where the delete mark, grip and delete button rest, and each LeanTween animation
 * moves toward those positions or toward fixed offsets from them. SetEditMode drives the edit
 * layout, and OnClickDelMark then OnClickDelete step through confirm and delete. Subclasses react
 * through the empty virtual hooks called at each step.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseItemRow : MonoBehaviour {

	const float animeTime = 0.2f;

	[SerializeField] Button btnDelMark;
	[SerializeField] Button btnDelete;
	[SerializeField] GripEventRecver gripEv;
	[SerializeField] Image imgBGForGrip;

	[SerializeField] RectTransform rectCellContent;

	[SerializeField] GameObject objForCellSelected;

	protected bool isEditMode;
	protected bool isDeleteConfirm;
	protected bool isGripMode;
    protected bool isDeleting;

	protected bool isStarted;
	protected RectTransform rectThis;

	/// <summary>
	/// These are the resting anchored X positions captured in Start. The animations return to them
	/// or offset from them, so Start must run before any animation.
	/// </summary>
	float initDelMarkPosX;
	float initGripPosX;
	float initDeletePosX;
	
	public void Start () {
		isStarted = true;
		rectThis = GetComponent<RectTransform>();

		imgBGForGrip.gameObject.SetActive(false);

		initDelMarkPosX = btnDelMark.GetComponent<RectTransform>().anchoredPosition.x;
		initGripPosX = gripEv.GetComponent<RectTransform>().anchoredPosition.x;
		initDeletePosX = btnDelete.GetComponent<RectTransform>().anchoredPosition.x;

		btnDelMark.gameObject.SetActive(false);
		gripEv.gameObject.SetActive(false);

		gripEv.SetCallbackGripItem(CallbackOnGripItem);
	}

	protected void SetContent() {
		// This does nothing before Start. Otherwise it hides the delete button, leaves grip mode
		// and replays the edit-on animation when edit mode is set.
		if(!isStarted) return;

		btnDelete.gameObject.SetActive(false);
		isGripMode = false;

		if(isEditMode){
			AnimeEditModeOn();
		}
	}

	public void SetEditMode(bool isOn) {
		isEditMode = isOn;
		SetContent();

		if(!isEditMode){
			AnimeEditModeOff();
		}
	}

	// アニメ
	// 削除Mark, Gripボタン表示
	void AnimeEditModeOn() {
		btnDelMark.gameObject.SetActive(true);
		gripEv.gameObject.SetActive(true);

		RectTransform mark = btnDelMark.GetComponent<RectTransform>();
		RectTransform grip = gripEv.GetComponent<RectTransform>();

		float posMarkX = initDelMarkPosX;
		float posGripX = initGripPosX;

		// The mark starts one width left of rest and the grip one width right so that both slide
		// in. For example, a 40-wide mark resting at 20 starts at -20.
		mark.anchoredPosition = new Vector2(initDelMarkPosX - mark.rect.width, mark.anchoredPosition.y);
		grip.anchoredPosition = new Vector2(initGripPosX + grip.rect.width, grip.anchoredPosition.y);

		FadeInOut(mark.gameObject, true, animeTime);
		FadeInOut(grip.gameObject, true, animeTime);

		LeanTween.moveX(mark, posMarkX, animeTime);
		LeanTween.moveX(grip, posGripX, animeTime);

		// ContentShrink
		LeanTween.moveX(rectCellContent, -10, animeTime);
		// A sizeDelta of (-100, 0) makes the content 100 units narrower than its anchors, which
		// leaves room for the mark and grip.
		LeanTween.size(rectCellContent, new Vector2(-100, 0), animeTime);
	}

	void AnimeEditModeOff() {
		RectTransform mark = btnDelMark.GetComponent<RectTransform>();
		RectTransform grip = gripEv.GetComponent<RectTransform>();

		float posMarkX = initDelMarkPosX - mark.rect.width;
		float posGripX = initGripPosX + grip.rect.width;
		
		FadeInOut(mark.gameObject, false, animeTime);
		FadeInOut(grip.gameObject, false, animeTime);
		
		LeanTween.moveX(mark, posMarkX, animeTime);
		LeanTween.moveX(grip, posGripX, animeTime);
		
		// ContentShrink
		LeanTween.moveX(rectCellContent, 0, animeTime);
		// The mark and grip are deactivated only after the content has grown back, so they stay
		// visible while they fade and slide out.
		LeanTween.size(rectCellContent, new Vector2(0, 0), animeTime).setOnComplete(()=> {
			btnDelMark.gameObject.SetActive(false);
			gripEv.gameObject.SetActive(false);
		});
	}
	
	// 削除Mark, Grip を左に移動して、削除実行ボタン表示
	void AnimeDelConfirmOn() {
		isDeleteConfirm = true;

		btnDelete.gameObject.SetActive(true);

		RectTransform mark = btnDelMark.GetComponent<RectTransform>();
		RectTransform grip = gripEv.GetComponent<RectTransform>();
		RectTransform del = btnDelete.GetComponent<RectTransform>();

		// The mark and grip move 100 left to make room for the delete button, which slides to its
		// resting X.
		float posMarkX = initDelMarkPosX - 100;
		float posGripX = initGripPosX - 100;
		float posDelX = initDeletePosX;

		del.anchoredPosition = new Vector2(initDelMarkPosX + 100, del.anchoredPosition.y);
		FadeInOut(del.gameObject, true, animeTime);
		
		LeanTween.moveX(mark, posMarkX, animeTime);
		LeanTween.moveX(grip, posGripX, animeTime);
		LeanTween.moveX(del, posDelX, animeTime);
		
		// ContentShrink
		LeanTween.moveX(rectCellContent, -110, animeTime);
	}
	
	void AnimeDelConfirmOff() {
		isDeleteConfirm = false;

		RectTransform mark = btnDelMark.GetComponent<RectTransform>();
		RectTransform grip = gripEv.GetComponent<RectTransform>();
		RectTransform del = btnDelete.GetComponent<RectTransform>();

		float posMarkX = initDelMarkPosX;
		float posGripX = initGripPosX;
		// The delete button leaves to 100 right of rest. It is deactivated only when the content
		// is back at the edit offset of -10.
		float posDelX = initDeletePosX + 100;

		FadeInOut(del.gameObject, false, animeTime);
		
		LeanTween.moveX(mark, posMarkX, animeTime);
		LeanTween.moveX(grip, posGripX, animeTime);
		LeanTween.moveX(del, posDelX, animeTime);
		
		// ContentShrink
		LeanTween.moveX(rectCellContent, -10, animeTime).setOnComplete(()=> {
			btnDelete.gameObject.SetActive(false);
		});
	}
	
	void AnimeDeleteItem() {
		// This moves the delete button to the end of its sibling order so it draws over the row
		// while it widens.
		btnDelete.transform.SetSiblingIndex(transform.parent.childCount);
		
		RectTransform del = btnDelete.GetComponent<RectTransform>();

		FadeInOut(rectCellContent.gameObject, false, animeTime);
		// The button widens to the row's width in 60% of the time while the row shrinks to zero
		// height. The row is destroyed when the height tween ends.
		LeanTween.size(del, new Vector2(rectThis.rect.width, 0), animeTime*0.6f);
		LeanTween.size(rectThis, new Vector2(rectThis.sizeDelta.x, 0), animeTime).setOnComplete( ()=> {
			GameObject.Destroy(gameObject);
		});
	}
	

	/// <summary>
	/// The start alpha is set at once, so each fade runs fully from 0 or from 1. Objects without a
	/// CanvasGroup are left unchanged.
	/// </summary>
	void FadeInOut(GameObject obj, bool isIn, float during) {
		float startA = isIn ? 0 : 1;
		float endA = isIn ? 1 : 0;
		CanvasGroup cg = obj.GetComponent<CanvasGroup>();

		if(cg != null) {
			cg.alpha = startA;
			LeanTween.alphaCanvas(cg, endA, during);
		}
	}

	public void SetCellSelected(bool isOn) {
		// Selection is shown by adding an Image with the selected color on demand, and it is
		// removed by destroying that component.
		Image imgSelCell = objForCellSelected.GetComponent<Image>();
		
		if(isOn) {
			if(imgSelCell == null) {
				imgSelCell = objForCellSelected.AddComponent<Image>();
				imgSelCell.color = ColorManager.Instance.GetColor(ColorManager.ColorType.CellSelected);
			}

		} else {
			GameObject.Destroy(imgSelCell);
		}
	}

	// 削除ボタン押下
	public void OnClickDelMark() {
		if(isDeleting) return;

		AnimeDelConfirmOn();
		CallDelMarkClicked();
	}

	public virtual void CallDelMarkClicked () { }

	public void OnClickDelete() {
		if(isDeleting) return;

		// Deletion only happens from the confirm state. isDeleting then blocks further clicks
		// while the row animates out.
		if(isDeleteConfirm) {
			Debug.Log("OnClickDelete()");
			CallDeleteButtonClicked();
			isDeleting = true;
			AnimeDeleteItem();
		}

	}

	public virtual void CallDeleteButtonClicked () { }

	public void EndDelConfirm(bool isCallback = true) {
		AnimeDelConfirmOff();
		if(isCallback) CallEndDelConfirm();
	}

	public virtual void CallEndDelConfirm () { }

	/// <summary>
	/// The grip receiver calls this on grip start and end. The hook lets a subclass switch
	/// scrolling, and grabbing also clears the selection highlight.
	/// </summary>
	void CallbackOnGripItem(bool isOn) {
		Debug.Log("CallbackOnGripItem:" + isOn);
		isGripMode = isOn;
		CallScrollEnable ();
		
		if(isOn) {
			imgBGForGrip.gameObject.SetActive(true);
			LeanTween.delayedCall(0.01f, ()=>{	// 0だと直前のenableの関係で演出されない
				Color col = imgBGForGrip.color;
				col.a = 0.5f;
				imgBGForGrip.color = col;
			});

			SetCellSelected(false);
		}
		else
		{
			imgBGForGrip.gameObject.SetActive(false);
		}
	}

	public virtual void CallScrollEnable () { }

	public virtual void SetNewOrder (int i) { }
}
