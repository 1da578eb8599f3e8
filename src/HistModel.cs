/// <summary>
/// Record of one history entry for an item (date, time, note, two further text values).
/// SetDefaultValues binds it to an item ID, empties the three strings and sets flgNew.
/// </summary>
public class HistModel {
	public int iHistID;
	public int iItemID;
	public int iHistOrder;
	public int iHistDate;
	public int iHistTime;
	public string sHistNote;
	public string sHistIncDec;
	public string sHistNofPics;

	public bool flgDel;
	public bool flgNew;
	public bool flgNotesUpdated;

	#region メソッド
	public void SetDefaultValues(int itemID) {
		iItemID			= itemID;
		sHistNote		= string.Empty;
		sHistIncDec		= string.Empty;
		sHistNofPics	= string.Empty;
		flgNew			= true;
	}
	#endregion
}
