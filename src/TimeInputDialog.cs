	/*
	 * Bottom-sheet time picker driven by hour and minute Spinners. ShowDialog stores the starting
	 * HHMM and a callback, fills the spinners, and slides the panel up, optionally fading in a
	 * dark background first. Whenever a spinner settles, CallbackSpinEnded folds its value into
	 * currentHHMM through DataManager and passes the result to the callback, so the caller sees
	 * every change rather than a single final value. If ShowDialog arrives before Start has run,
	 * the call is replayed from Start. HideDialog reverses the animation and deactivates the
	 * object.
	 */
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine.UI;


	/// <summary>
	/// 時間の指定　ダイアログ
	/// </summary>
	public class TimeInputDialog : MonoBehaviour {
		#region 変数
		// Inspecter
		[SerializeField]
		private RectTransform	rectDialog;
		[SerializeField]
		private Transform	    tfContent;
		[SerializeField]
		private Spinner         spinHour;
		[SerializeField]
		private Spinner         spinMin;
		[SerializeField]
		private Spinner         spinAMPM;
        [SerializeField]
        private CanvasGroup     canvBG;
        [SerializeField]
        private GameObject objHeader;

		// Data
		private float	orgBGHeight;
		private bool	isBGOn;
		private bool	isShown;
		private bool	isStarted;
		private bool	isInitEndShowDialog;

		private Action<int> callbackChoose;
		/// <summary>
		/// Working value in HHMM form, seeded by ShowDialog and rewritten each time a spinner
		/// stops.
		/// </summary>
		private int currentHHMM;

		private float	spinWidth = 100f;
		/// <summary>
		/// Paired with currentHHMM only to build a DateTime; only its Hour and Minute are read.
		/// </summary>
		private int		dummyYMD = 20010101;
		#endregion

		#region Unityイベント
		private void Start() {
			isStarted = true;
			// The parent's full height is captured once here and reused by SetBGSizeOriginal and
			// SetBGSizeMinimum.
			orgBGHeight = canvBG.transform.parent.GetComponent<RectTransform>().rect.height;
			canvBG.alpha = 0f;
			canvBG.interactable = false;
			canvBG.blocksRaycasts = false;
			objHeader.SetActive(false);
			// 先にShowDialog()が呼ばれてたら、ここで表示処理を呼出
			if (isInitEndShowDialog) {
				// ShowDialog activated the object, which made Start run; the stored arguments now
				// complete that deferred call.
				ShowDialog(currentHHMM, callbackChoose, isBGOn);
			} else {
				// When no show is pending, the object stays inactive until ShowDialog activates
				// it.
				gameObject.SetActive(false);
			}
		}
		#endregion

		#region ダイアログサイズリセット指示
		/// <summary>
		/// ダイアログをは下にしまう
		/// </summary>
		private void SetBaseBottom() {
			// Puts the panel exactly its own height below its anchor, which is the hidden position
			// that the show and hide tweens also use.
			rectDialog.anchoredPosition = new Vector2 (0, -rectDialog.rect.height);
		}

		/// <summary>
		/// 背景をオリジナルサイズにする
		/// </summary>
		private void	SetBGSizeOriginal() {
			var rect = canvBG.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, orgBGHeight);
		}

		/// <summary>
		/// 背景を最小サイズにする
		/// </summary>
		private void	SetBGSizeMinimum() {
			var rect = canvBG.GetComponent<RectTransform>();
			// Shrinks the background by the panel's height; for example, 1334 minus a 400-high
			// panel gives 934.
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, orgBGHeight - rectDialog.rect.height);
		}
		#endregion

		#region ダイアログ 開閉 切替指示　メソッド
        /// <summary>
        /// ダイアログを表示する
        /// </summary>
        /// <param name="callbackChoose">ないがわから呼ばれたコールバック</param>
        /// <param name="isBGOn">呼び出し元の黒背景を表示するか</param>
        public void	ShowDialog(int currentHHMM, Action<int> callbackChoose, bool isBGOn = false) {
			gameObject.SetActive(true);
			this.isBGOn = isBGOn;
			this.currentHHMM = currentHHMM;
            this.callbackChoose	= callbackChoose;

            // 起動前に呼び出された場合はStartでの動作を予約して抜ける
            if (!isStarted) {
                // Before Start, orgBGHeight and the initial hidden state do not exist yet, so the
                // arguments are only stored for Start to replay.
                isInitEndShowDialog = true;
                return;
            }

			// The spinners are refilled even when the dialog is already shown, so a repeated call
			// updates the displayed time without animating again.
			SetContent();

			// ダイアログがリセットされているかどうかのチェック
			if (isShown) {
				return;
			}

			// ダイアログのクリア
			LeanTween.cancel(rectDialog.gameObject);
			// Cancelling pending tweens on both objects stops an unfinished hide from later
			// completing and deactivating the dialog.
			LeanTween.cancel(canvBG.gameObject);
			Vector2 anchPos = rectDialog.anchoredPosition;
			anchPos.y = -rectDialog.rect.height;
			rectDialog.anchoredPosition = anchPos;

			// 黒背景を出しながらダイアログを表示
			if (isBGOn) {
				canvBG.alpha		 = 0f;
				canvBG.interactable	 = true;
				canvBG.blocksRaycasts= true;
                SetBGSizeOriginal();
                objHeader.SetActive(true);
				// Sequence: fade the background in, then slide the panel up, then shrink the
				// background by the panel height.
				LeanTween.alphaCanvas(canvBG, 1f, GlobalDefine.DF_ANITIME_DIALOG_SHOW).setOnComplete(() => {

					// ダイアログが出る
					LeanTween.moveY(rectDialog, 0f, GlobalDefine.DF_ANITIME_DIALOG_MOVE).setOnComplete(() => {
						// 背景フェード終了
						SetBGSizeMinimum();
					});
				});
			} else {
                objHeader.SetActive(false);
                // Without a background, the header is hidden and the panel only slides.
                LeanTween.moveY(rectDialog, 0f, GlobalDefine.DF_ANITIME_DIALOG_MOVE);
			}

			// Set before the animations finish, so a second ShowDialog during the slide only
			// refreshes the content.
			isShown				 = true;
		}

		/// <summary>
		/// ダイアログを閉める
		/// </summary>
		public void	HideDialog() {
			// Ignores repeated hides, so the object is deactivated only once per show.
			if (!isShown) {
				return;
			}

			// 黒背景と合わせてダイアログ消去
			if (isBGOn) {
				// The background is first restored to full size so it covers the area the panel is
				// leaving; then the panel slides down, and the fade runs after that.
				SetBGSizeOriginal ();

				LeanTween.moveY(rectDialog, -rectDialog.rect.height, GlobalDefine.DF_ANITIME_DIALOG_MOVE).setOnComplete(() => {
					LeanTween.alphaCanvas(canvBG, 0f, GlobalDefine.DF_ANITIME_DIALOG_HIDE).setOnComplete(() => {
						// Input blocking stays on until the fade ends, so taps during the close
						// animation do not reach the screen behind.
						canvBG.interactable	 = false;
						canvBG.blocksRaycasts= false;
						
						gameObject.SetActive(false);
					});
				});
			} else {
				// 背景無視でダイアログを消す
				LeanTween.moveY(rectDialog, -rectDialog.rect.height, GlobalDefine.DF_ANITIME_DIALOG_MOVE).setOnComplete(() => {
					gameObject.SetActive(false);
				});
			}
			// Cleared at once rather than on completion, which lets a ShowDialog during the close
			// cancel the tweens and reopen.
			isShown				 = false;
		}
		#endregion

		#region コンテンツ
		private void SetContent() {
            // Only the hour and minute of this DateTime are used to preselect the spinners.
            DateTime currentDateTime = DataManager.Instance.GetDatetimeWithYYYYMMDDandHHMM(dummyYMD, currentHHMM);

			SetHourSpin(currentDateTime);

            // 分を設定
            List<int> vals = new List<int>();
            List<string> labels = new List<string>();
            for (int i = 0; i < 60; i++) {
                vals.Add(i);
                // Two-digit labels, e.g. minute 5 shows as "05", while the stored value stays 5.
                labels.Add(i.ToString("D2"));
            }
            // The minute spinner shares CallbackSpinEnded with the hour spinner; the callback
            // tells them apart by reference.
            spinMin.SetValues(vals.ToArray(), labels.ToArray(), currentDateTime.Minute, spinWidth, CallbackSpinEnded);

            // 選択動作をおいかける
            StartCoroutine(ChangeSelected());
		}

        /// <summary>
        /// アワーを設定する
        /// </summary>
        /// <param name="currentDateTime">Current date time.</param>
        void SetHourSpin(DateTime currentDateTime) {
            bool is12hours = false;

            // to 1 - 23
            List<int> vals = new List<int>();
            List<string> labels = new List<string>();
            // With is12hours false, the range is 0 through 23 and the current hour is preselected
            // directly.
            int start = (is12hours) ? 1 : 0;
            int end = (is12hours) ? 12 : 23;
            for (int i = start; i <= end; i++) {
                vals.Add(i);
                labels.Add(i.ToString());
            }
            if (is12hours) {
                int tmpH = currentDateTime.Hour;
                // In 12-hour form, hour 0 maps to 12 and hours 13–23 map to 1–11; for example, 15
                // becomes 3.
                if (tmpH == 0) {
                    tmpH = 12;
                }
                if (12 < tmpH) {
                    tmpH -= 12;
                }
                spinHour.SetValues(vals.ToArray(), labels.ToArray(), tmpH, spinWidth, CallbackSpinEnded);
            } else {
                spinHour.SetValues(vals.ToArray(), labels.ToArray(), currentDateTime.Hour, spinWidth, CallbackSpinEnded);
            }
        }
        
        void SetAMPMSpin(DateTime currentDateTime) {
        }

		IEnumerator ChangeSelected() {
			yield return null;
		}
		#endregion

		#region スピン終了確定時　コールバック
		private void CallbackSpinEnded(Spinner spin) {
            Debug.Log("CallbackSpinEnded:" + spin.name);
            // 時間の時
            if (spin == spinHour) {
                // Each branch supplies only the parts owned by that spinner and passes -1 for the
                // other parts.
                currentHHMM = DataManager.Instance.ChangeTimeHHMM(currentHHMM, spin.value, -1, spinAMPM.value);
            }
            // 分の時
            else if (spin == spinMin) {
                currentHHMM = DataManager.Instance.ChangeTimeHHMM(currentHHMM, -1, spin.value, -1);
            }
            // 12h表記のAM/PMの時
            else if (spin == spinAMPM) {
                currentHHMM = DataManager.Instance.ChangeTimeHHMM(currentHHMM, spinHour.value, -1, spin.value);
            }
			// コールバック動かす
			if (callbackChoose != null) {
                // Runs after every settled spinner, not only when the dialog is closed.
                callbackChoose.Invoke(currentHHMM);
			}
		}
        #endregion

        #region ボタン
        // クローズボタン
        public void OnClickClose() {
			HideDialog();
		}
		#endregion
	}
