/// <summary>
/// A reel of this machine; the unicorn effect clears the win marks and boxes of the reels it
/// passes over.
/// </summary>
public class MumuReelLine : ReelLine
{
    private void Awake()
    {
        MustRegisterReel();
    }

    public void set_off_all_box_mark_Eff()
    {
        for (int index = 0; index < _symbol_arr.Length; ++index)
        {
            _symbol_arr[index].set_win_eff(false);
        }
    }
}
