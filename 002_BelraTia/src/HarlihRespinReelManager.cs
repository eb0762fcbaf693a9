using System.Collections;
using UnityEngine;

/// <summary>
/// The 15 single-cell reels of the re-spin, indexed row * 5 + reel. Once the symbol pools exist
/// each cell is filled from the re-spin strip.
/// </summary>
public class HarlihRespinReelManager : MonoBehaviour
{
    [SerializeField]
    private HarlihRespinReel[] _reel_arr;
    [SerializeField]
    private uint[] _arr_n_strip;

    public HarlihRespinReel[] get_reel()
    {
        return _reel_arr;
    }

    private IEnumerator Start()
    {
        SlotManager slot_manager = FindObjectOfType<SlotManager>();

        while (!slot_manager.isObjectPoolOn)
        {
            yield return null;
        }

        for (int index = 0; index < _reel_arr.Length; ++index)
        {
            _reel_arr[index].init_reel(_arr_n_strip, new uint[] { _arr_n_strip[0] });
        }
    }
}
