/// <summary>
/// Record for one tab memo: text, order, modify date and time, and a delete flag.
/// </summary>
public class TabMemoModel {
	public int		iTabMemoID = 0;
	public string 	sTabMemoContents = string.Empty;
	public int		iTabMemoOrder = 0;
	
	public int 		iModifyDate = 0;
	public int 		iModifyTime = 0;

	public bool flgDel = false;
}
