using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


#if UNITY_IPHONE || UNITY_IOS
using UnityEngine.iOS;
#endif
public class SelectIconController : MonoBehaviour {
	[SerializeField] GameObject prefabCategoryCell;
	[SerializeField] GameObject prefabIconImageCell;


	[SerializeField] Canvas canvSelectIcon;
	[SerializeField] RectTransform rectBase;
	[SerializeField] GameObject objImageBG;
	[SerializeField] Text textHeaderTitle;

	[SerializeField] GameObject objCategory;
	[SerializeField] GameObject objIcons;
	[SerializeField] Transform tfCategoryContent;
	[SerializeField] Transform tfIconsContent;
	[SerializeField] CanvasGroup canvGpOverForSlideMoveCate;

	[SerializeField] GameObject objBtnBack;

	[SerializeField] GameObject objBtnClose;

	[SerializeField] GameObject objBtnEdit;
	[SerializeField] GameObject objBtnDone;

	[SerializeField] Button btnAdd;
	[SerializeField] Button btnPagePrev;
	[SerializeField] Button btnPageNext;

	[SerializeField] Button btnDelete;
	[SerializeField] Text textDelete;
	[SerializeField] Text textDelWarn;
	
	[SerializeField] Button btnChange;

	[SerializeField] SegmentController segmentIconType;

	[SerializeField] GameObject objOrgIconAddEditPopup;
	[SerializeField] CanvasGroup canvOrgIconAddEditPopup;
	[SerializeField] Text textPopTitle;
	[SerializeField] RawImage rawImageThumb;
	[SerializeField] Text textFileName;
	[SerializeField] Button btnOrgIconAddEditPopOK;

	[SerializeField] SegmentController segTrimShape;
	[SerializeField] Texture2D texForTrim;
	[SerializeField] Texture2D texForTrimMini;
	[SerializeField] Image imgMask;
	[SerializeField] Mask maskViewport;
	[SerializeField] ScrollRect scrollRectCate;
	[SerializeField] ScrollRect scrollRect;
	[SerializeField] SlideGripEventRecver slideGrip;
	RectTransform targetDragRect;
	RectTransform targetDragRectUnder;

	bool isSlideMode = false;
	bool isShown = false;
	Action<int> callActionStartHide;
	Action callActionEndHide;
	int selectedIconID = 0;
	int selectedCategoryID = 0;
	int currentIconID;

	HashSet<int> hashsetSelectedIconIDs = new HashSet<int>();
	HashSet<int> hashsetUsedIconIDs = new HashSet<int>();
	const int LimitOrgIconsInPage = 80;
	int orgIconTotal = 0;
	int orgIconPageOffset = 0;
	int orgIconPageOffsetPrev = 0;
	int animeIDForBGImage;

	bool isEditMode = false;
	int targetIconIDForAddEdit = 0;
	Texture2D textureThumbTmp = null;
	Texture2D textureThumbCircleTmp = null;
	Texture2D textureThumbCircleTmpMini = null;
	Texture2D orgImage = null;
	float fXUnderInit;

	void Start () {
		canvGpOverForSlideMoveCate.gameObject.SetActive(false);
		SetBaseBottom();
		segmentIconType.SetCallbackOnClickSegmentItem(CallbackSegIconType);
		segTrimShape.SetCallbackOnClickSegmentItem (CallbackSegTrimShape);
		slideGrip.SetCallback(SlideGripCallbackOnDragStarted, SlideGripCallbackOnDrag, SlideGripCallbackOnDragEnd);
		HideOrgIconAddEditPopup();
		StartCoroutine(SetSlideGripTopBottom());
	}

	void SetBaseBottom() {
		isShown = false;
		rectBase.anchoredPosition = new Vector2(0,-rectBase.rect.height);
	}

	public void OnClickScrollTop() {
		Debug.Log("OnClickScrollTop");
		ScrollRect tgtScrollRect = objCategory.activeSelf ? scrollRectCate : scrollRect;
		LeanTween.value(gameObject, tgtScrollRect.normalizedPosition, Vector2.one, 0.2f).setOnUpdate(
			(Vector2 val) => {
				tgtScrollRect.normalizedPosition = val;
			}
		);
	}

	public void Show(int currentIconID, Action callbackShown, Action<int> callbackStartHide ,Action callbackEndHide ) {
		if(isShown) return;
		this.currentIconID = currentIconID;
		objIcons.SetActive(false);
		objImageBG.SetActive(true);
		HideOrgIconAddEditPopup();
		imgMask.enabled = false;
		maskViewport.enabled = false;
		SetTitleHeader();

		SetContent();

		canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = false;
		callActionStartHide = callbackStartHide;
		callActionEndHide = callbackEndHide;
		LeanTween.moveY(rectBase, 0.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete( ()=>{
			isShown = true;
			canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = true;
			objImageBG.SetActive(false);
			if(callbackShown != null) callbackShown();
		});
	}

	private void Hide() {
		if(!isShown) return;
		objImageBG.SetActive(true);
		canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = false;
		imgMask.enabled = true;
		maskViewport.enabled = true;
		if(callActionStartHide != null) callActionStartHide(selectedIconID);
		LeanTween.moveY(rectBase, -rectBase.rect.height, GlobalDefine.DF_ANITIME_MOVE_OVPAGE).setOnComplete( ()=>{
			isShown = false;
			canvSelectIcon.enabled = false;
			this.gameObject.SetActive(false);
			if(callActionEndHide != null) callActionEndHide();
		});
	}

	void MoveSlideCategoryLeft() {
		canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = false;
				
		RectTransform rectBase = objIcons.GetComponent<RectTransform>();
		Vector2 v = rectBase.anchoredPosition;
		v.x = rectBase.rect.width;
		rectBase.anchoredPosition = v;
		objIcons.GetComponent<Image>().color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);
		LeanTween.moveX(rectBase, 0.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setEaseOutQuad().setOnComplete( ()=>{
			LeanTween.cancel(animeIDForBGImage);
			canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = true;
			objIcons.GetComponent<Image>().color = Color.clear;
			objCategory.SetActive(false);
		});


		RectTransform rectUnder = objCategory.GetComponent<RectTransform>();
		rectUnder.anchoredPosition = new Vector2(0, rectUnder.anchoredPosition.y);
		animeIDForBGImage = LeanTween.moveX(rectUnder, -rectUnder.rect.width * 0.3f, GlobalDefine.DF_ANITIME_MOVE_BGPAGE).id;

		canvGpOverForSlideMoveCate.gameObject.SetActive(true);
		canvGpOverForSlideMoveCate.alpha = 0.0f;
		LeanTween.alphaCanvas(canvGpOverForSlideMoveCate, 1.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE)
		.setOnComplete(()=>{
			canvGpOverForSlideMoveCate.gameObject.SetActive(false);
		});
	}

	void MoveSlideCategoryRight() {
		canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = false;
				
		RectTransform rectBase = objCategory.GetComponent<RectTransform>();
		Vector2 v = rectBase.anchoredPosition;
		v.x = -rectBase.rect.width * 0.3f;
		rectBase.anchoredPosition = v;

		objIcons.GetComponent<Image>().color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);
		LeanTween.moveX(rectBase, 0.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete( ()=>{
			canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = true;
			objIcons.GetComponent<Image>().color = Color.clear;
			objIcons.SetActive(false);
		});


		RectTransform rectUnder = objIcons.GetComponent<RectTransform>();
		rectUnder.anchoredPosition = new Vector2(0, rectUnder.anchoredPosition.y);
		LeanTween.moveX(rectUnder, rectUnder.rect.width, GlobalDefine.DF_ANITIME_MOVE_OVPAGE).setOnComplete( ()=>{
		});

		canvGpOverForSlideMoveCate.gameObject.SetActive(true);
		canvGpOverForSlideMoveCate.alpha = 1.0f;
		LeanTween.alphaCanvas(canvGpOverForSlideMoveCate, 0.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE)
		.setOnComplete(()=>{
			canvGpOverForSlideMoveCate.gameObject.SetActive(false);
		});
	}

	void SetTitleHeader () {
		if(isSlideMode) return;
	}

	void SetContent() {
		int nID = SettingData.Instance.lastSelectedIconType;
		segmentIconType.SetSelectedItem(nID);
		CallbackSegIconType(nID);
	}

	void CallbackSegIconType(int n) {
		if(isSlideMode) return;
		Debug.Log("CallbackSegIconType:" + n);
		switch(n) {
		case (int)GlobalDefine.IconType.PresetIcons :
			if(selectedCategoryID == 0) {
				objIcons.SetActive(false);
				slideGrip.gameObject.SetActive(false);
				SetCategoryContent();
			} else {
				SetPresetIconContent();
			}
			break;
		case (int)GlobalDefine.IconType.OrginalIcons:
			SetOrginalIconContent(0);
			break;
		case (int)GlobalDefine.IconType.RecentIcons:
			SetRecentIconContent();
			break;
		}
		SettingData.Instance.SetAndSaveKeyLastSelectedIconType(n);
	}

	void SetCategoryContent() {
		objCategory.SetActive(true);
		objBtnBack.SetActive(false);
		ChangeEditMode(false);
		objBtnEdit.SetActive(false);

		if(tfCategoryContent.childCount <= 1) {
			foreach (Transform child in tfCategoryContent) {
				Destroy(child.gameObject);
			}
			int nTgtID = 0;
			for(int i = 0 ; i < GlobalDefine.DF_ICON_CATEGORY_NUM ; i++) {
				GameObject objNew = Instantiate(prefabCategoryCell, tfCategoryContent);
				IconCategoryCell cell = objNew.GetComponent<IconCategoryCell>();
				cell.SetValues(nTgtID + 1, DataManager.Instance.GetLocalString(GlobalDefine.DF_ICON_CATEGORY_KEY + (i + 1)), CallbackOnClickCategoryCell);
				nTgtID++;
			}

			GameObject objOldIconLink = Instantiate(prefabCategoryCell, tfCategoryContent);
			IconCategoryCell oldIconLinkCell = objOldIconLink.GetComponent<IconCategoryCell>();
			oldIconLinkCell.SetValues(nTgtID + 1, DataManager.Instance.GetLocalString("Download old version icons"), CallbackOnClickOldIconLinkCell, true);
		}
	}
	void SetPresetIconContent() {
		slideGrip.gameObject.SetActive(true);
		objIcons.SetActive(true);
		objBtnBack.SetActive(true);
		ChangeEditMode(false);
		objBtnEdit.SetActive(false);

		foreach (Transform child in tfIconsContent) {
			if(SkipDestroyItem(child.name)) continue;
			Destroy(child.gameObject);
		}
		SetButtonAddAndPager(false);

		for(int i = 1 ; i < 100 ; i++) {
			int nTgtID = selectedCategoryID * 1000 + i;
			Texture2D t = DataManager.Instance.GetIconTextureWithID(nTgtID, true);
			if(t != null) {
				if(2 < t.width) {
					GameObject objNew = Instantiate(prefabIconImageCell, tfIconsContent);
					objNew.name = nTgtID.ToString();
					IconImageCell cell = objNew.GetComponent<IconImageCell>();
					cell.SetValues(nTgtID, t, CallbackOnClickPresetIcon);
				} else {
					Destroy(t);
					Debug.Log("BREAKKKKKK:" + nTgtID);
					break;
				}
			}
		}
	}

	void SetOrginalIconContent(int pageMove) {
		slideGrip.gameObject.SetActive(false);
		objCategory.SetActive(false);
		objIcons.SetActive(true);
		objBtnBack.SetActive(false);
		ChangeEditMode(false);

		foreach (Transform child in tfIconsContent) {
			if(SkipDestroyItem(child.name)) continue;
			Destroy(child.gameObject);
		}
		SetButtonAddAndPager(true);

		RectTransform rectBase = objIcons.GetComponent<RectTransform>();
		Vector2 v = rectBase.anchoredPosition;
		v.x = 0.0f;
		rectBase.anchoredPosition = v;

		List<KeyValuePair<int, string>> list = DataManager.Instance.GetOrgIconIDAndFileNameList();

		SetOrgIconOffset(list.Count, pageMove);

		int start = orgIconPageOffset;
		int end = orgIconPageOffsetPrev == 0 ? orgIconTotal : orgIconPageOffsetPrev;
		for(int i = start ; i < end ; i++) {
			KeyValuePair<int, string> p = list[i];

			Texture2D t = DataManager.Instance.GetTextureFromFilepath(p.Value, true);
			if(t != null) {
				if(2 < t.width) {
					GameObject objNew = Instantiate(prefabIconImageCell, tfIconsContent);
					objNew.name = p.Key.ToString();
					IconImageCell cell = objNew.GetComponent<IconImageCell>();
					cell.SetValues(p.Key, t, CallbackOnClickOrgIcon);
				} else {
					Destroy(t);
				}
			}
		}
		SetButtonAddAndPagerOnOff(tfIconsContent.childCount);
	}

	void SetOrgIconOffset(int listCnt, int pageMove) {
		if(pageMove == 0) {
			if(orgIconTotal == 0) {
				orgIconTotal = listCnt;
				orgIconPageOffset = orgIconTotal - LimitOrgIconsInPage;
				if(orgIconPageOffset < 0) orgIconPageOffset = 0;
				orgIconPageOffsetPrev = 0;
			}
		} else if(pageMove < 0) {
			orgIconPageOffsetPrev = orgIconPageOffset;
			orgIconPageOffset -= LimitOrgIconsInPage;
			if(orgIconPageOffset < 0) orgIconPageOffset = 0;
		} else if(0 < pageMove) {
			orgIconPageOffset = orgIconPageOffsetPrev;
			orgIconPageOffsetPrev += LimitOrgIconsInPage;
			if(orgIconTotal <= orgIconPageOffsetPrev) orgIconPageOffsetPrev = 0;
		}
	}

	void SetRecentIconContent() {
		slideGrip.gameObject.SetActive(false);
		objCategory.SetActive(false);
		objIcons.SetActive(true);
		objBtnBack.SetActive(false);
		ChangeEditMode(false);
		objBtnEdit.SetActive(false);

		foreach (Transform child in tfIconsContent) {
			if(SkipDestroyItem(child.name)) continue;
			Destroy(child.gameObject);
		}
		SetButtonAddAndPager(false);

		RectTransform rectBase = objIcons.GetComponent<RectTransform>();
		Vector2 v = rectBase.anchoredPosition;
		v.x = 0.0f;
		rectBase.anchoredPosition = v;

		List<int> list = DataManager.Instance.GetRecentIconIDList();
		foreach(int id in list) {
			Texture2D t = DataManager.Instance.GetIconTextureWithID(id, true);			
			if(t != null) {
				if(2 < t.width) {
					GameObject objNew = Instantiate(prefabIconImageCell, tfIconsContent);
					objNew.name = id.ToString();
					IconImageCell cell = objNew.GetComponent<IconImageCell>();
					cell.SetValues(id, t, CallbackOnClickRecentIcon);
				} else {
					Destroy(t);
				}
			}
		}
	}

	void SetButtonAddAndPager(bool isOn) {
		btnAdd.transform.parent.gameObject.SetActive(isOn);
		btnPageNext.transform.parent.gameObject.SetActive(isOn);
		btnPagePrev.transform.parent.gameObject.SetActive(isOn);
	}

	void SetButtonAddAndPagerOnOff(int childCount) {
		btnPagePrev.transform.parent.SetSiblingIndex(childCount - 1);
		btnPageNext.transform.parent.SetSiblingIndex(childCount);
		btnAdd.transform.parent.SetSiblingIndex(childCount);

		btnAdd.transform.parent.gameObject.SetActive(orgIconPageOffsetPrev == 0);
		btnPageNext.transform.parent.gameObject.SetActive(orgIconPageOffsetPrev != 0);
		btnPagePrev.transform.parent.gameObject.SetActive(orgIconPageOffset != 0);
	}

	bool SkipDestroyItem(string nm) {
		if(nm == btnAdd.transform.parent.name) return true;
		if(nm == btnPageNext.transform.parent.name) return true;
		if(nm == btnPagePrev.transform.parent.name) return true;
		return false;
	}

	public void OnClickBack() {
		if(isSlideMode)return;
		Debug.Log("OnClickBack");
		selectedCategoryID = 0;
		slideGrip.gameObject.SetActive(false);
		SetCategoryContent();
		MoveSlideCategoryRight();
	}
	
	public void OnClickClose() {
		if(isSlideMode)return;
		Debug.Log("OnClickClose");
		Hide();
	}

	public void OnClickOrgIconAdd() {
		Debug.Log("OnClickOrgIconAdd");
		ShowOrgIconAddEditPopup(0);
	}
	public void OnClickOrgIconPagePrev() {
		SetOrginalIconContent(-1);
	}

	public void OnClickOrgIconPageNext() {
		SetOrginalIconContent(1);
	}

	public void OnClickEdit() {
		Debug.Log("OnClickEdit");
		ChangeEditMode(true);
		ClearAllCheck();
		SetDeleteNum();
	}


	public void OnClickDone() {
		Debug.Log("OnClickDone");
		ChangeEditMode(false);
		ClearAllCheck();
	}

	public void OnClickDelete() {
		Debug.Log("OnClickDelete");
		AppManager.Instance.ShowCommonActionDialog(string.Empty, "Delete", DoDelete);
	}

	void DoDelete() {
		hashsetSelectedIconIDs.RemoveWhere(hashsetUsedIconIDs.Contains);
		DataManager.Instance.DeleteOrgIcons(hashsetSelectedIconIDs);
    	orgIconTotal = 0;
		SetOrginalIconContent(0);
	}

	public void OnClickChange() {
		Debug.Log("OnClickChange");
		foreach(int n in hashsetSelectedIconIDs) {
			ShowOrgIconAddEditPopup(n);
			break;
		}
	}

	void ChangeEditMode(bool toOn) {
		isEditMode = toOn;
		objBtnEdit.gameObject.SetActive(!isEditMode);
		objBtnDone.gameObject.SetActive(isEditMode);

		objBtnClose.gameObject.SetActive(!isEditMode);
		btnDelete.gameObject.SetActive(isEditMode);
		textDelWarn.gameObject.SetActive(isEditMode);
		btnChange.gameObject.SetActive(isEditMode);

		segmentIconType.gameObject.SetActive(!isEditMode);
		btnAdd.interactable = !isEditMode;
		btnPageNext.interactable = !isEditMode;
		btnPagePrev.interactable = !isEditMode;
	}

	void ClearAllCheck() {
		hashsetSelectedIconIDs.Clear();
		hashsetUsedIconIDs.Clear();
		foreach(IconImageCell cell in tfIconsContent.GetComponentsInChildren<IconImageCell>()) {
			cell.SetCheck(false);
		}
	}

	void SetDeleteNum() {
		string str = DataManager.Instance.GetLocalString("Delete");
		if(hashsetSelectedIconIDs.Count == 0) {
			textDelete.text = str; 
			btnDelete.interactable = false;
			textDelWarn.gameObject.SetActive(false);
		} else {
			hashsetUsedIconIDs.Clear();
			DataManager.Instance.CheckOrgIconsUsing(hashsetSelectedIconIDs, hashsetUsedIconIDs, currentIconID);
			int cnt = hashsetSelectedIconIDs.Count - hashsetUsedIconIDs.Count;
			textDelete.text = string.Format(str + " ({0})", cnt); 
			btnDelete.interactable = 0 < cnt;
			textDelWarn.gameObject.SetActive(0 < hashsetUsedIconIDs.Count);
		}
		if(hashsetSelectedIconIDs.Count == 1) {
			btnChange.interactable = true;
		} else {
			btnChange.interactable = false;
		}
	}



	void CallbackOnClickCategoryCell(int categoryID) {
		Debug.Log("CallbackOnClickCategoryCell:" + categoryID);
		selectedCategoryID = categoryID;
		SetPresetIconContent();
		MoveSlideCategoryLeft();
	}

	void CallbackOnClickOldIconLinkCell(int categoryID) {
		Application.OpenURL("http://vendor.example/myinventory/oldicons/");
	}

	void CallbackOnClickPresetIcon(IconImageCell cell) {
		Debug.Log("CallbackOnClickPresetIcon:" + cell.id);
		DataManager.Instance.InsertHistIcon(cell.id);
		selectedIconID = cell.id;
		Hide();
	}

	void CallbackOnClickOrgIcon(IconImageCell cell) {
		Debug.Log("CallbackOnClickOrgIcon:" + cell.id);

		if(isEditMode) {
			cell.SetCheck(!cell.IsChecked);
			if(cell.IsChecked) {
				hashsetSelectedIconIDs.Add(cell.id);
			} else {
				hashsetSelectedIconIDs.Remove(cell.id);
			}
			SetDeleteNum();
		} else {
			DataManager.Instance.InsertHistIcon(cell.id);
			selectedIconID = cell.id;
			Hide();
		}
	}

	void CallbackOnClickRecentIcon(IconImageCell cell) {
		Debug.Log("CallbackOnClickRecentIcon:" + cell.id);
		DataManager.Instance.InsertHistIcon(cell.id);
		selectedIconID = cell.id;
		Hide();
	}

	void ShowOrgIconAddEditPopup(int targetIconID) {
		Debug.Log("ShowOrgIconAddEditPopup():" + targetIconID);
		this.targetIconIDForAddEdit = targetIconID;
		objOrgIconAddEditPopup.SetActive(true);
		if(orgImage != null) Destroy(orgImage);
		orgImage = null;
		btnOrgIconAddEditPopOK.interactable = false;
		if(targetIconIDForAddEdit == 0) {
			SetOrgIconAddEditPopTitle(true);
			textFileName.text = GlobalDefine.DF_NONE_STRVALUE;
			rawImageThumb.color = ColorManager.Instance.GetColor(ColorManager.ColorType.Mark);
			rawImageThumb.texture = null;
			segTrimShape.SetSelectedItem(SettingData.Instance.lastOrgIconShape);
		} else {
			SetOrgIconAddEditPopTitle(false);
			textFileName.text = DataManager.Instance.GetOrgIconFileName(targetIconIDForAddEdit);
			rawImageThumb.color = Color.white;
			rawImageThumb.texture = DataManager.Instance.GetIconTextureWithID(targetIconIDForAddEdit, true, true);
			segTrimShape.SetSelectedItem(0);
		}
		canvOrgIconAddEditPopup.alpha = 0.0f;
		LeanTween.alphaCanvas(canvOrgIconAddEditPopup, 1.0f, GlobalDefine.DF_ANITIME_DIALOG_SHOW);
	}

	void SetOrgIconAddEditPopTitle(bool isNew) {
		if(isNew) {
			textPopTitle.text = DataManager.Instance.GetLocalString("Add Custom Icon");
		}
		else {
			textPopTitle.text = DataManager.Instance.GetLocalString("Edit Custom Icon");
		}
	}

	void HideOrgIconAddEditPopup(bool withAnime = false) {
		if(withAnime) {
			LeanTween.alphaCanvas(canvOrgIconAddEditPopup, 0.0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE).setOnComplete(
				()=>{
					objOrgIconAddEditPopup.SetActive(false);
					ClearTextureThumbTmp();
				}
			);
		} else {
			objOrgIconAddEditPopup.SetActive(false);
			ClearTextureThumbTmp();
		}
	}

	public void OnClickOrgIconAddEditOK() {
		if(textureThumbCircleTmp == null && textureThumbTmp == null) return;

		bool isNew = (targetIconIDForAddEdit == 0);
		string strFilename = isNew ? string.Empty : textFileName.text;
		Debug.Log("filename:" + strFilename);
		if(SettingData.Instance.lastOrgIconShape == (int)GlobalDefine.TrimShapeType.CircleTrim && textureThumbCircleTmp != null) {
			Debug.Log("Save Trimed Image");
			strFilename = DataManager.Instance.SaveOrgIconPNGImageFromTexture(textureThumbTmp, strFilename, textureThumbCircleTmp, textureThumbCircleTmpMini);
		} else {
			Debug.Log("Save Square Image");
			strFilename = DataManager.Instance.SaveOrgIconPNGImageFromTexture(
				textureThumbTmp, 
				strFilename, 
				textureThumbTmp, 
				(orgImage != null && 256 < orgImage.width) ? null : orgImage);
		}

		if(isNew) {
			DataManager.Instance.InsertNewOrgIcon(strFilename);
			orgIconTotal = 0;
			SetOrginalIconContent(0);
		} else {
			DataManager.Instance.RemoveIconThumbTextureFromCacheByIconID(targetIconIDForAddEdit);
			SetOrginalIconContent(0);
			ChangeEditMode(true);
			ClearAllCheck();
			SetDeleteNum();
		}

		rawImageThumb.texture = 
			DataManager.Instance.GetIconTextureWithID(targetIconIDForAddEdit, true, true);

		HideOrgIconAddEditPopup(true);
	}

	public void OnClickOrgIconAddEditCancel() {
		HideOrgIconAddEditPopup(true);
	}

	public void OnClickTakePhoto() {
		Debug.Log("OnClickTakePhoto");
		if (Application.isEditor) {
			SetThumbByPhoto(DebugThumb());
			return;
		}

		SA.Common.Pattern.Singleton<UM_Camera>.Instance.OnImagePicked += OnImage;
		SA.Common.Pattern.Singleton<UM_Camera>.Instance.GetImageFromCamera();
	}

	public void OnClickChoosePhoto() {
		Debug.Log("OnClickChoosePhoto");
		if (Application.isEditor) {
			SetThumbByPhoto(DebugThumb());
			return;
		}
		SA.Common.Pattern.Singleton<UM_Camera>.Instance.OnImagePicked += OnImage;
		SA.Common.Pattern.Singleton<UM_Camera>.Instance.GetImageFromGallery();

	}

	private void OnImage(UM_ImagePickResult result) {
		SA.Common.Pattern.Singleton<UM_Camera>.Instance.OnImagePicked -= OnImage;
		if (result.IsSucceeded) {
			if(orgImage != null) Destroy(orgImage);
			orgImage = result.image;
			Debug.Log("+++++++++++++++++++++; Image Size:" + orgImage.width);
			SetThumbByPhoto(orgImage);
		}
	}

	private void SetThumbByPhoto(Texture2D img) {
		ClearTextureThumbTmp();
		textureThumbTmp = DataManager.Instance.ResampleAndCrop(img, 512, 512);
		if(SettingData.Instance.lastOrgIconShape == (int)GlobalDefine.TrimShapeType.NoTrim) {
			rawImageThumb.texture = textureThumbTmp;
		} else {
			textureThumbCircleTmp = MakeTrimTexture(textureThumbTmp);
			rawImageThumb.texture = textureThumbCircleTmp;
			textureThumbCircleTmpMini = MakeTrimTextureMini(textureThumbTmp);
		}
		rawImageThumb.color = Color.white;
		btnOrgIconAddEditPopOK.interactable = true;
	}

	void ClearTextureThumbTmp() {
		if(textureThumbTmp != null) {
			Destroy(textureThumbTmp);
			textureThumbTmp = null;
		}  
		if(textureThumbCircleTmp != null) {
			Destroy(textureThumbCircleTmp);
			textureThumbCircleTmp = null;
		} 
		if(textureThumbCircleTmpMini != null) {
			Destroy(textureThumbCircleTmpMini);
			textureThumbCircleTmpMini = null;
		} 
	}

	void CallbackSegTrimShape(int n) {
		Debug.Log("CallbackSegTrimShape:" + n);
		SettingData.Instance.SetAndSaveKeyLastOrgIconShape(n);
		if(SettingData.Instance.lastOrgIconShape == (int)GlobalDefine.TrimShapeType.NoTrim) {
			Debug.Log("-------- 0 ----------");
			if(textureThumbTmp != null) {
				rawImageThumb.texture = textureThumbTmp;
			} else if(targetIconIDForAddEdit != 0) {
				Debug.Log("-------- moto ----------");
				rawImageThumb.texture = DataManager.Instance.GetIconTextureWithID(targetIconIDForAddEdit, true, true);
				btnOrgIconAddEditPopOK.interactable = false;
			}
		}
		else {
			Debug.Log("-------- 1 ----------");
			if(textureThumbCircleTmp != null) {
				Debug.Log("-------- circle ----------");
				rawImageThumb.texture = textureThumbCircleTmp;
				btnOrgIconAddEditPopOK.interactable = true;
			} else if(textureThumbTmp != null) {
				Debug.Log("-------- new thumb ----------");
				textureThumbCircleTmp = MakeTrimTexture(textureThumbTmp);
				rawImageThumb.texture = textureThumbCircleTmp;
				textureThumbCircleTmpMini = MakeTrimTextureMini(textureThumbTmp);
			} else if(targetIconIDForAddEdit != 0) {
				Texture2D t = DataManager.Instance.GetIconTextureWithID(targetIconIDForAddEdit, false);
				Debug.Log(t + " -------- targetIconIDForAddEdit ----------" + targetIconIDForAddEdit);
				if(t != null) {
					textureThumbCircleTmp = MakeTrimTexture(t);
					rawImageThumb.texture = textureThumbCircleTmp;
					textureThumbCircleTmpMini = MakeTrimTextureMini(t);
					btnOrgIconAddEditPopOK.interactable = true;
				}
			}
		}
	}

	Texture2D MakeTrimTexture(Texture2D baseTexture) {
		return DataManager.Instance.AlphaAddTexture(baseTexture, texForTrim, false);
	}

	Texture2D MakeTrimTextureMini(Texture2D baseTexture) {
		Texture2D tWork = DataManager.Instance.ResampleAndCrop(baseTexture, 128, 128);
		Texture2D t = DataManager.Instance.AlphaAddTexture(tWork, texForTrimMini, true);
		Destroy(tWork);
		return t;
	}

	Texture2D DebugThumb() {
		Texture2D t = new Texture2D(512, 512, TextureFormat.RGB24, false);
		t.Apply();
		return t;
	}

	void SlideGripCallbackOnDragStarted() {
		if(!isSlideMode) {
			isSlideMode = true;
			SetCategoryContent();
			canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = false;
			objIcons.GetComponent<Image>().color = ColorManager.Instance.GetColor(ColorManager.ColorType.Background);
			Debug.Log("SlideGripCallbackOnDragStarted");
			targetDragRect = objIcons.GetComponent<RectTransform>();
			targetDragRectUnder = objCategory.GetComponent<RectTransform>();

			canvGpOverForSlideMoveCate.gameObject.SetActive(true);
			canvGpOverForSlideMoveCate.alpha = 1.0f;
			Vector2 v = targetDragRectUnder.anchoredPosition;
			v.x = -targetDragRectUnder.rect.width * 0.3f;
			targetDragRectUnder.anchoredPosition = v;
			fXUnderInit = targetDragRectUnder.anchoredPosition.x;
		}
	}
	void SlideGripCallbackOnDrag(float fX) {
		if(isSlideMode) {
			targetDragRect.anchoredPosition = new Vector2(fX, targetDragRect.anchoredPosition.y);
			targetDragRectUnder.anchoredPosition = new Vector2(fXUnderInit + (fX * 0.3f), targetDragRectUnder.anchoredPosition.y);


		}
	}
	void SlideGripCallbackOnDragEnd(bool isBack) {
		if(isSlideMode) {
			Debug.Log("SlideGripCallbackOnDragEnd:" + isBack);
			isSlideMode = false;
			if(isBack) {
				slideGrip.gameObject.SetActive(false);
				selectedCategoryID = 0;
				MoveSlideCategoryRightForDrag();
			} else {
				CancelSlideDragMove();
			}
		}
	}

	void CancelSlideDragMove() {
		LeanTween.moveX(targetDragRect, 0.0f, 0.1f).setOnComplete( ()=>{
			canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = true;
			objIcons.GetComponent<Image>().color = Color.clear;
			canvGpOverForSlideMoveCate.gameObject.SetActive(false);
			objCategory.SetActive(false);
			objBtnBack.SetActive(true);
		});
		LeanTween.moveX(targetDragRectUnder, fXUnderInit, 0.1f);
	}

	void MoveSlideCategoryRightForDrag() {
		RectTransform rectUnder = objCategory.GetComponent<RectTransform>();
		LeanTween.moveX(rectUnder, 0.0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setOnComplete( ()=>{
			canvSelectIcon.GetComponent<GraphicRaycaster>().enabled = true;
			objIcons.GetComponent<Image>().color = Color.clear;
			objIcons.SetActive(false);
			canvGpOverForSlideMoveCate.gameObject.SetActive(false);
		});

		RectTransform rectBase = objIcons.GetComponent<RectTransform>();
		LeanTween.moveX(rectBase,rectBase.rect.width, GlobalDefine.DF_ANITIME_MOVE_OVPAGE);
	}


	IEnumerator SetSlideGripTopBottom() {
		yield return null;
		GridLayoutGroup vLayoutGp = tfIconsContent.GetComponent<GridLayoutGroup>();
		RectTransform rectGrip= slideGrip.GetComponent<RectTransform>();
		Vector2 pos =rectGrip.anchoredPosition;
		Vector2 size =rectGrip.sizeDelta;
		Debug.Log("vLayoutGp:" + vLayoutGp.padding);
		Debug.Log("pos:" + pos);
		Debug.Log("size:" + size);
		size.y = -(vLayoutGp.padding.top + vLayoutGp.padding.bottom);
		pos.y = -(vLayoutGp.padding.top - vLayoutGp.padding.bottom) * 0.5f;
		rectGrip.anchoredPosition = pos;
		rectGrip.sizeDelta = size;
	}

}
