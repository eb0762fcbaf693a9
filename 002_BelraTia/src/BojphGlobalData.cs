/*
 * Holds a scene-wide free-spin bonus multiple table, reachable through Instance from Awake until
 * OnDestroy. The setter copies elements one by one. The getter returns the stored array itself,
 * which is null before the first set.
 */
using UnityEngine;

public class BojphGlobalData : MonoBehaviour
{

    private static BojphGlobalData _instance;
    public static BojphGlobalData Instance
    {
        get
        {
            return _instance;
        }
    }

    private BojphGlobalData()
    {

    }


    private ushort[] _free_spin_bonus_multiple_data_arr;


    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    public void set_free_bonus_multiple_data(ushort[] multiple_data_arr_)
    {
        _free_spin_bonus_multiple_data_arr = new ushort[multiple_data_arr_.Length];
        for(int i = 0; i < multiple_data_arr_.Length; ++i)
        {
            _free_spin_bonus_multiple_data_arr[i] = multiple_data_arr_[i];
        }
    }

    public ushort[] get_free_bonus_multiple_data()
    {
        return _free_spin_bonus_multiple_data_arr;
    }
}
