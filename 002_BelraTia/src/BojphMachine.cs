/*
 * Builds this machine's reel and rule data from server-sent strings and delegates spins to a
 * puzzle_heist_indicator. Awake creates the indicator and binds it to the scene's SlotManager and
 * ReelManager. SetReelInfo parses bet, symbol, strip, rate and option text into SlotManager lists,
 * passes the bet list and care rule manager to the indicator, and sets up the reel lines.
 * RunSpinMachine records the colleague user count as the player count before the indicator
 * computes the result.
 */
using core.slot;
using System.Collections.Generic;
using UnityEngine;

public class BojphMachine : SlotMachine
{

    public slot_machine_net.puzzle_heist_indicator _Indicator;

    slot.care_rule_manager _care_rule_manager;


    void Awake()
    {
        _Indicator = new slot_machine_net.puzzle_heist_indicator();
        _slot_manager = FindObjectOfType<SlotManager>();
		_reel_manager = FindObjectOfType<ReelManager>();
        _Indicator.SetSlotManager(_slot_manager);
    }

    public override void SetReelInfo(uint _nThemaId, byte _bGameId, ulong[] _lSeeds, string _strBetInfo, string _strSymbolSize, string _strStrip, string _strRate, string _strOption)
    {
        RegisterReelInfo(_nThemaId, _bGameId, _lSeeds, _strBetInfo, _strSymbolSize, _strStrip, _strRate, _strOption);
        // This has to follow RegisterReelInfo, which fills liBetInfo and _care_rule_manager.
        _Indicator.SetReelList(_slot_manager.liBetInfo, ref _care_rule_manager );

        FindObjectOfType<BojphBonusPanel>().set_bonus_manager();

        List<uint[]> strips = new List<uint[]>();

        // Only the first strip set is used, and only its first five reels.
        for (int j = 0; j < 5; ++j)
        {
            strips.Add(StripCutting(_slot_manager.liReelStrip[0].GetStrip[j].GetStripList));
        }
        _reel_manager.initReelLine(strips);
        
    }

    protected uint[] StripCutting(List<slot_machine.symbol> _liSymbol)
    {
        uint[] symbols = new uint[_liSymbol.Count];
        for (int i = 0; i < symbols.Length; ++i)
        {
            symbols [i] = _liSymbol [i].get_id();
        }
        return symbols;
    }

    public void RegisterReelInfo(uint _nThemaId, byte _bGameId, ulong[] _lSeeds, string _strBetInfo, string _strSymbolSize, string _strStrip, string _strRate, string _strOption)
    {
        slot_machine_net.data_loader.read_bet_info(_strBetInfo, out _slot_manager.liBetInfo);
        slot_machine_net.data_loader.read_symbol(_strSymbolSize, out _slot_manager.liSymbol);

        slot_machine_net.data_loader.read_strip(_strStrip, ref _slot_manager.liSymbol, out _slot_manager.liReelStrip, 3);

        slot_machine_net.data_loader.read_reel_rate(_strRate, ref _slot_manager.liBetInfo, out _slot_manager.liBaseDecision, out _slot_manager.liDecision);

        slot_machine_net.data_loader.read_puzzle_heist_option(_strOption, ref _Indicator._bonus_manager);

        slot_machine_net.data_loader.get_care_rule_manager_option(_strOption, out _care_rule_manager);
        set_delete_care_show_bet(ref _slot_manager.liBetInfo, _care_rule_manager.get_care_rule());

        SetMinBetId();
    }

    public override bool RunSpinMachine(slot_machine.bet_info _BetInfo, ulong _lSeed)
    {
        if(null == _colleague_manager)
        {
            // The colleague manager is looked up on first use only.
            find_colleague_manager();
        }
        // The user count is narrowed to a byte and passed again as the play type, cast to
        // e_play_type.
        _slot_manager.spin_player_count = (byte)_colleague_manager.GetUserCnt();
        return _Indicator.run(BelraTia.GlobalInstance.Instance.data.mine._level, _BetInfo, _lSeed, (slot_machine.e_play_type)_slot_manager.spin_player_count);
    }
}
