	/// <summary>
	/// 数値入力ダイアログで利用するモデル
	/// </summary>
	public class NumberDialogModel {
		/// <summary>
		/// 値のタイプ GlobalDefine.DF_NUMTYPE_* に依存
		/// </summary>
		public int 		iType;
		/// <summary>
		/// 値
		/// </summary>
		public int 		iValue;
		/// <summary>
		/// 表記の後ろに付ける文字
		/// </summary>
		public string	sSuffix;
		/// <summary>
		/// 言う値　+- 増減する値
		/// </summary>
		public int 		iIncrDecr;
		/// <summary>
		/// 選択できる　下限値
		/// </summary>
		public decimal 		mMin;
		/// <summary>
		/// 選択できる　上限値
		/// </summary>
		public decimal 		mMax;
		/// <summary>
		/// 上限か下限か　ほか GlobalDefine.DF_MODE_*
		/// </summary>
		public int		iMode;
	
		/// <summary>
		/// 現在選択している警告なのか注意なのか
		/// </summary>
		public int		currentAttentionWarning;

		/// <summary>
		/// ダイアログのキャプションに表示する文章
		/// </summary>
		public string	sCapt;

	}
