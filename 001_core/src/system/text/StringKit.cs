using System.Text;

namespace core.system.text {
	public static class StringKit {
		/// <summary>
		/// UTF-8 bytes without a byte order mark.
		/// </summary>
		public static byte[] stringToUTF8Bytes(string value) {
			return Encoding.UTF8.GetBytes(value);
		}
	}
}
