/// <summary>
/// Record of one store/value price entry for an item. SetDefaultValues binds it to an item ID,
/// empties both strings and sets flgNew.
/// </summary>
public class PriceModel {
	public int		iPriceID;
	public int		iItemID;
	public int		iPriceOrder;
	public int		iPriceDate;
	public int		iPriceTime;
	public string	sPriceStore;
	public string	sPriceValue;

	public bool		flgDel;
	public bool		flgNew;
	public bool		flgStoreUpdated;

	#region メソッド
	public void SetDefaultValues(int itemID) {
		iItemID		= itemID;
		sPriceStore	= string.Empty;
		sPriceValue	= string.Empty;
		flgNew		= true;
	}
	#endregion
}
