/// <summary>
/// Item or folder record with stock counts, advisory and warning thresholds, dates and timestamps,
/// plus a few UI-state flags. SetDefaultValues fills an item's defaults from SettingData.
/// SetDefaultValuesForGroup sets the folder type and clears the item-only fields.
/// NormalAdvWarnValue and NormalAdvWarnDate rate the record as 0, 1 or 2 against its count
/// thresholds and its date thresholds. Both rating methods go through
/// DataManager.Instance.IsOutWarnValue, so they follow whatever comparison that method applies for
/// a given mode.
/// </summary>
public class ItemModel {
	public int		iItemID;
	public int		iParentItemID;
	public int		iItemOrder;
	public int		iItemType;
	public string	sItemName;
	public int		iIconID;
	public decimal		mNumberOfPieces;
	public decimal		mAdvisoryNofPcs;
	public decimal		mWarningNofPcs;
	public int		iModeOfAdvisory;
	public int		iModeOfWarning;
	public string	sNumerative;
	public decimal		mIncrDecr;
	public string	sDateLabel;
	public int		iBaseDate;
	public int		iAdvisoryDate;
	public int		iWarningDate;
	public int		iRegistDate;
	public int		iRegistTime;
	public int		iModifyDate;
	public int		iModifyTime;

	public int		iNowDate;
	
	public bool		isEditMode;
	public bool		flgDel;

	public bool		isBackCheckOrSearch;

	#region メソッド
	/// <summary>
	/// 設定時の初期値
	/// </summary>
	public void SetDefaultValues() {
		iIconID			= SettingData.Instance.defaultItemIconID;
		sDateLabel = SettingData.Instance.defaultDateLabel;
		sItemName		= string.Empty;
		sNumerative		= SettingData.Instance.defaultNumerative;
		mIncrDecr		= 1;
		iModeOfAdvisory	= SettingData.Instance.defaultFewerOrMore;
		iModeOfWarning	= SettingData.Instance.defaultFewerOrMore;
	}

	/// <summary>
	/// フォルダ作成時の初期値
	/// </summary>
	public void SetDefaultValuesForGroup() {
		iItemType		= GlobalDefine.DF_ITEMTYPE_FOLDER;
		iIconID			= SettingData.Instance.defaultFolderIconID;
		sDateLabel		= string.Empty;
		sItemName		= string.Empty;
		sNumerative		= string.Empty;
		mIncrDecr		= 0;
		// モードはリセットしない
	}
		
	/// <summary>
	/// 通知を鳴らす判定（結果値）
	/// </summary>
	/// <returns>The normal adv warn value.</returns>
	public int NormalAdvWarnValue() {
        // 結果を算出
        int intNofPcs = DataManager.GetValueInt100FromDecimal(mNumberOfPieces);
		int intWarnVal = DataManager.GetValueInt100FromDecimal(mWarningNofPcs);
		int intAdvVal = DataManager.GetValueInt100FromDecimal(mAdvisoryNofPcs);
		
		// The warning test runs first, so a record past both thresholds returns 2, never 1. All
		// three decimals pass through the same conversion helper, so the comparison happens on a
		// single integer scale.
		if (DataManager.Instance.IsOutWarnValue(iModeOfWarning, intNofPcs, intWarnVal)) {
			return 2;
		}
		if (DataManager.Instance.IsOutWarnValue(iModeOfAdvisory, intNofPcs, intAdvVal)) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// 期限を過ぎたアイテムに対する通知判定（判定値）
	/// </summary>
	/// <returns>The normal adv warn date.</returns>
	public int NormalAdvWarnDate() {
		// 判定条件をこちらで指定
		int iMode = GlobalDefine.DF_MODE_MORE;
		
		// iNowDate must be set before this call, since it is the only "current" value compared. A
		// threshold date of 0 skips its test entirely, so a record with neither date set always
		// returns 0. The mode is fixed to DF_MODE_MORE rather than read from the record.
		if (iWarningDate != 0 && DataManager.Instance.IsOutWarnValue(iMode, iNowDate, iWarningDate)) {
			return 2;
		}
		if (iAdvisoryDate != 0 && DataManager.Instance.IsOutWarnValue(iMode, iNowDate, iAdvisoryDate)) {
			return 1;
		}
		return 0;
	}
	#endregion
}
