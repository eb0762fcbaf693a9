using UnityEngine;

/// <summary>
/// The wild of the "41 Pool": ids 41 to 44 share it and show their multiple (x1 to x4). The
/// symbol takes the real id, so a win with a multiplied wild can be told apart.
/// </summary>
public class HarlihWildSymbol : Symbol
{
    [SerializeField]
    private GameObject[] _go_multiple_arr;

    private void Awake()
    {
        MustRegisterReel();
    }

    public void set_multiple_symbol_id(uint symbol_id_)
    {
        n_symbol_id = symbol_id_;

        for (int index = 0; index < _go_multiple_arr.Length; ++index)
        {
            _go_multiple_arr[index].SetActive(index == symbol_id_ - 41);
        }
    }
}
