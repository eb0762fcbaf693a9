/// <summary>
/// A pay line of the 3x5 board as rows per reel, from slot_machine.match_line._3_5_: bit i is row
/// i / 5 of reel i % 5. 255 marks a reel not on the line or past the winning count.
/// </summary>
public class PayLine_3_5
{
	protected virtual ulong[] table { get { return slot_machine.match_line._3_5_; } }

	public byte[] GetPayLineData(int _nLineIndex, uint _nCount)
	{
		byte[] data = { 255, 255, 255, 255, 255 };
		ulong line = table[_nLineIndex];
		for (int i = 0; i < 64; i++)
		{
			if ((line & (1UL << i)) == 0 || i % 5 >= _nCount) continue;
			data[i % 5] = (byte)(i / 5);
		}
		return data;
	}
}

/// <summary>
/// As PayLine_3_5, for the 6x5 board.
/// </summary>
public class PayLine_6_5 : PayLine_3_5
{
	protected override ulong[] table { get { return slot_machine.match_line._6_5_; } }
}
