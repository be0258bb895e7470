namespace Utage
{
	/// <summary>
	/// バージョンユーティリティ
	/// </summary>
	public class VersionUtil
	{
		/// <summary>
		/// バージョン　※25.0.0.1のように.で区切ってバーション数を入力
		/// </summary>
		public const string Version = "3.3.8";
	}
}
