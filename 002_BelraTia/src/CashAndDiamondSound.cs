/*
 * Holds the scene's sound parameter array, which the reel indexes at fixed positions 1 to 6; Awake
 * publishes the latest instance and OnDestroy clears it.
 */
using UnityEngine;

public class CashAndDiamondSound : MonoBehaviour
{
    static CashAndDiamondSound _instance = null;

    public static CashAndDiamondSound Instance { get { return _instance; } }


    [SerializeField]
    GameSoundManager.SND_PARM_TIME[] _snd_param_arr = null;



    void Awake()
    {
        _instance = this;
    }


    void OnDestroy()
    {
        _instance = null;
    }


    public GameSoundManager.SND_PARM_TIME[] get_snd_param()
    {
        return _snd_param_arr;
    }
}
