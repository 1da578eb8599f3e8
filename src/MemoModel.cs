/// <summary>
/// Record of one name/value memo line for an item. SetDefaultValues binds it to an item ID, empties
/// both strings and sets flgNew.
/// </summary>
public class MemoModel {
	public int 		iMemoID;
	public int 		iItemID;
	public int 		iMemoOrder;
	public string 	sMemoItemName;
	public string 	sMemoValue;

	public bool 	flgDel;
	public bool 	flgNew;
	public bool	 	flgItemNameUpdated;
	public bool		flgValueUpdated;

	#region メソッド
	public void SetDefaultValues(int itemID) {
		iItemID			= itemID;
		sMemoItemName	= string.Empty;
		sMemoValue		= string.Empty;
		flgNew			= true;
	}
	#endregion
}
