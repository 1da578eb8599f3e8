/*
 * Per-node tally for an item tree: totals of items, folders, advisories and warnings, plus a
 * second set of Cur fields that child levels report into.
 */
using System.Collections.Generic;

/// <summary>
/// ツリーの各要素に持たせる数情報
/// </summary>
public class TreeCntModel {
	public int iItemID = 0;

	public string sItemName;
	public int iIconID = 0;

	public int iItemCnt = 0;
	public int iFolderCnt = 0;
	public int iAdvCnt = 0;
	public int iWarnCnt = 0;
	public int iDateAdvCnt = 0;
	public int iDateWarnCnt = 0;

	public int iParentItemID = 0;
	// 子階層からのレポート用保存場所
	public int iCurItemCnt = 0;
	public int iCurFolderCnt = 0;
	public int iCurAdvCnt = 0;
	public int iCurWarnCnt = 0;
	public int iCurDateAdvCnt = 0;
	public int iCurDateWarnCnt = 0;

	/// <summary>
	/// Children keyed by item ID, with a separate set holding child item IDs.
	/// </summary>
	public Dictionary<int, TreeCntModel> dicChild = new Dictionary<int, TreeCntModel>();
	public HashSet<int> hashChildItemID = new HashSet<int>();
}
