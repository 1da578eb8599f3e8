	/*
	 * Slide-in screen that lists each localization key with its current text and default text, so
	 * the user can edit the text. Show rebuilds the rows from DataManager, slides the panel in
	 * from the right, and reports through callbacks. OnClickDone sends only the changed rows back
	 * to DataManager before hiding. OnClickCancel hides without saving. The panel starts
	 * off-screen at Start, and SetContent does nothing until Start has run.
	 */
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;


	/// <summary>
	/// 翻訳調整画面
	/// </summary>
	public class TranslationController : MonoBehaviour {
		#region 変数
		// Inspecter
		[SerializeField]
		private Transform	    tfContent;
		[SerializeField]
		private Canvas			canvTranslation;
		[SerializeField]
		private RectTransform 	rectBase;

        [SerializeField]
        private GameObject prefabTranslationRow;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private Image           imageBG;

        // Data
        private bool			isShown;
		private Action callActionStartHide;
		private Action callActionEndHide;

		private bool			isStarted;

		#endregion

		#region Unityイベント
		void Start () {
			// Must be set before SetContent, which returns early while this flag is false.
			isStarted = true;

			SetBaseRight();
			SetContent();
		}
        #endregion

		#region 画面状態初期化メソッド
		/// <summary>
		/// 画面の初期化
		/// </summary>
		private void SetBaseRight() {
			isShown				 = false;
			// Shifting by the panel's own width places it just off the right edge; Show tweens the
			// x position back to 0.
			rectBase.anchoredPosition = new Vector2(rectBase.rect.width, 0);
		}
		#endregion

		#region ボタンクリック時イベント

		#region スクロールボタン
		// 上
		public void OnClickScrollTop() {
			Debug.Log("OnClickScrollTop");
			ScrollRect tgtScrollRect = scrollRect;
			// In a ScrollRect, a normalizedPosition of (1,1) is the top-left; the view tweens
			// there over 0.2 seconds.
			LeanTween.value(gameObject, tgtScrollRect.normalizedPosition, Vector2.one, 0.2f)
				.setOnUpdate((Vector2 val) => {
					tgtScrollRect.normalizedPosition = val;
				});
		}

		// 下
		public void OnClickScrollBottom() {
			Debug.Log("OnClickScrollBottom");
			ScrollRect tgtScrollRect = scrollRect;
			// (0,0) is the bottom-left, so this tween scrolls to the end of the list.
			LeanTween.value(gameObject, tgtScrollRect.normalizedPosition, Vector2.zero, 0.2f)
				.setOnUpdate((Vector2 val) => {
					tgtScrollRect.normalizedPosition = val;
				});
		}
        #endregion

        /// <summary>
        /// 画面を表示する
        /// </summary>
        public void Show(Action callbackShown, Action callbackStartHide, Action callbackEndHide) {
			// isShown only becomes true when the slide-in finishes, so this check rejects calls
			// made after the screen is fully shown.
			if (isShown) {
				return;
			}
			SetContent();
			// During the slide, the image is enabled and the canvas raycaster is disabled, which
			// blocks taps on the rows; the completion handler reverses both.
			imageBG.enabled = true;
			canvTranslation.GetComponent<GraphicRaycaster>().enabled = false;
			callActionStartHide = callbackStartHide;
			callActionEndHide = callbackEndHide;
			LeanTween.moveX(rectBase, 0f, GlobalDefine.DF_ANITIME_MOVE_PAGE).setEaseOutQuad().setOnComplete(()=>{
				isShown	= true;
				imageBG.enabled = false;
				canvTranslation.GetComponent<GraphicRaycaster>().enabled = true;
				if (callbackShown != null) {
					callbackShown.Invoke();
				}
			});
		}

		/// <summary>
		/// 画面を隠す
		/// </summary>
		private void Hide() {
			if (!isShown) {
				return;
			}
			imageBG.enabled = true;
			canvTranslation.GetComponent<GraphicRaycaster>().enabled = false;
			if (callActionStartHide != null) {
				callActionStartHide.Invoke();
			}
			// Hide uses AppManager's duration and delay, not the page-move time that Show uses. On
			// completion, it disables the canvas and deactivates the object before calling the end
			// callback.
			LeanTween.moveX(rectBase, rectBase.rect.width, AppManager.animeTime).setDelay(AppManager.animeDelay).setOnComplete(()=>{
				isShown	= false;
				canvTranslation.enabled = false;
				gameObject.SetActive(false);
				if (callActionEndHide != null) {
					callActionEndHide.Invoke();
				}
			});
		}
        #endregion

        #region コンテンツ
        private void SetContent() {
            // Calls made before Start return here; Start then builds the rows itself.
            if (!isStarted) {
                return;
            }
            // 一旦クリア
            foreach (Transform ch in tfContent) {
                // Existing rows are destroyed before new ones are made, so repeated Show calls do
                // not stack duplicates.
                Destroy(ch.gameObject);
            }
            
            // 初期値
            Dictionary<string, string> defaultJpDic = DataManager.Instance.GetDefaultLocalizeKeyValuePair();
            // 現在値
            List<KeyValuePair<string, string>> lsLocalString = DataManager.Instance.GetListLocalString();
            // 回す
            foreach (KeyValuePair<string, string> pair in lsLocalString) {
                GameObject obj = Instantiate(prefabTranslationRow, tfContent);
                TranslationRow translationRow = obj.GetComponent<TranslationRow>();
                // Keys with no default entry get an empty default text instead of throwing.
                string jpVal = (defaultJpDic.ContainsKey(pair.Key)) ? defaultJpDic[pair.Key] : string.Empty;
                translationRow.SetValues(pair.Key, pair.Value, jpVal);
            }
        }
		#endregion

		#region ボタンクリック
		/// <summary>
		/// キャンセルして抜ける
		/// </summary>
		public void OnClickCancel() {
			Debug.Log("OnClickCancel");

			Hide();
		}

		/// <summary>
		/// 決定して抜ける
		/// </summary>
		public void OnClickDone() {
			Debug.Log("OnClickDone");
			// データアップデートの必要性を見る
			TranslationRow[] translationRows = tfContent.GetComponentsInChildren<TranslationRow>();
			Dictionary<string, string> dicUpdate = new Dictionary<string, string>();
			foreach (TranslationRow row in translationRows) {
				if (row.IsChangedValue()) {
					KeyValuePair<string, string> kv = row.GetKeyAndInputValue();
					// Only rows that report a change are collected. Dictionary.Add throws if two
					// changed rows return the same key.
					dicUpdate.Add(kv.Key, kv.Value);
				}
			}
			// DataManager is called only when at least one value changed.
			if (0 < dicUpdate.Count) {
				DataManager.Instance.UpdateLocalizeKeyValues(dicUpdate);
			}
			// The screen hides whether or not anything was saved.
			Hide();
		}

		/// <summary>
		/// 初期値を選ぶ
		/// </summary>
		public void OnClickSetInitValue() {
			Debug.Log("OnClickSetInitValue");
			TranslationRow[] arrRows = tfContent.GetComponentsInChildren<TranslationRow>();
			foreach (TranslationRow row in arrRows) {
				// Resets every row to its default text on screen only; nothing is stored until
				// OnClickDone.
				row.SetInitValue();
			}
		}
		#endregion

	}
