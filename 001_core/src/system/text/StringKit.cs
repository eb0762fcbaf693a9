using System.Text;

namespace core.system.text {
	public static class StringKit {
		/// <summary>
		/// UTF-8 bytes without a byte order mark.
		/// </summary>
		public static byte[] stringToUTF8Bytes(string value) {
			return Encoding.UTF8.GetBytes(value);
		}

		public enum MONEY_VIEW_TYPE { none = 0, money, STR_WITH_COMMA, SECOND_BET, KMBT }

		/// <summary>
		/// none gives the plain digits, KMBT a K/M/B/T unit once the number has more than max_ digits
		/// (4 when max_ is 0); the other types group by commas, with the KMBT unit when max_ is set and
		/// exceeded. For example 1234567 gives "1,234,567", and with KMBT and max 4 "1,234K".
		/// </summary>
		public static string numberToString(this ulong value_, int type_, int max_ = 0) {
			if (type_ == (int)MONEY_VIEW_TYPE.none) {
				return value_.ToString();
			}
			if (type_ == (int)MONEY_VIEW_TYPE.KMBT && max_ == 0) {
				max_ = 4;
			}
			string[] units = { "", "K", "M", "B", "T" };
			int unit = 0;
			while (max_ > 0 && unit < units.Length - 1 && value_.ToString().Length > max_) {
				value_ /= 1000;
				unit++;
			}
			return value_.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture) + units[unit];
		}
	}
}
