/*
 * Folder node for a tree: ID, name, icon, parent, depth level and children keyed by item ID.
 */
using System.Collections.Generic;

/// <summary>
/// ツリー状態からフォルダ情報を抽出したモデル
/// </summary>
public class TreeFolderModel {
	public int		iItemID = 0;
	public string	sItemName = string.Empty;
	public int		iIconID = 0;
	
	public int 		iParentItemID = 0;
	public int		iLevel = 0;

	public Dictionary<int, TreeFolderModel> dicChild = new Dictionary<int, TreeFolderModel>();
}
