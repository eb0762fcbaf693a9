/*
 * Loads the table's reel data strings into the slot manager's lists, builds a piggy_pot_indicator
 * over them and seeds the reel views with the first reel set's five strips. RunSpinMachine then
 * runs each spin through that indicator, offline, at the player's level. SetReelInfo must run
 * before any spin, because _Indicator is assigned only there.
 */
using core.slot;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The machine behind this screen: the piggy_pot engine, built from the table's reel data, runs
/// each spin through its indicator.
/// </summary>
public class RtpppMachine : SlotMachine
{
    public slot_machine_net.piggy_pot_indicator _Indicator;

    slot.care_rule_manager _care_rule_manager;

    void Awake()
    {
        // Found in Awake, so both must exist in the scene before SetReelInfo runs.
        _slot_manager = FindObjectOfType<SlotManager>();
        _reel_manager = FindObjectOfType<ReelManager>();
    }

    public override void SetReelInfo(uint _nThemaId, byte _bGameId, ulong[] _lSeeds, string _strBetInfo, string _strSymbolSize, string _strStrip, string _strRate, string _strOption)
    {
        // The order matters. Strips look up the symbols read just before them, and reading the
        // rates drops bets without a base rate before the care rule and the min bet use the list.
        slot_machine_net.data_loader.read_bet_info(_strBetInfo, out _slot_manager.liBetInfo);
        slot_machine_net.data_loader.read_symbol(_strSymbolSize, out _slot_manager.liSymbol);
        // Strips are read with 3 rows per reel.
        slot_machine_net.data_loader.read_strip(_strStrip, ref _slot_manager.liSymbol, out _slot_manager.liReelStrip, 3);
        slot_machine_net.data_loader.read_reel_rate(_strRate, ref _slot_manager.liBetInfo, out _slot_manager.liBaseDecision, out _slot_manager.liDecision);
        slot_machine_net.data_loader.get_care_rule_manager_option(_strOption, out _care_rule_manager);
        set_delete_care_show_bet(ref _slot_manager.liBetInfo, _care_rule_manager.get_care_rule());
        SetMinBetId();

        // The gauge waits for the indicator's machine, so the indicator appears only once it has one.
        slot_machine_net.piggy_pot_indicator indicator = new slot_machine_net.piggy_pot_indicator();
        indicator.SetSlotManager(_slot_manager);
        indicator.SetReelList(_slot_manager.liBetInfo, ref _care_rule_manager);
        _Indicator = indicator;

        List<uint[]> strips = new List<uint[]>();
        for (int j = 0; j < 5; ++j)
        {
            // Only the first strip record feeds the reel views, and it must have at least five
            // reels.
            List<slot_machine.symbol> strip = _slot_manager.liReelStrip[0].GetStrip[j].GetStripList;
            uint[] ids = new uint[strip.Count];
            for (int i = 0; i < ids.Length; ++i)
            {
                ids[i] = strip[i].get_id();
            }
            strips.Add(ids);
        }
        // Each reel view gets its strip as plain ids.
        _reel_manager.initReelLine(strips);
    }

    public override bool RunSpinMachine(slot_machine.bet_info _BetInfo, ulong _lSeed)
    {
        // Passes the player's level, the bet and the seed through; the return value is whatever
        // the indicator's run reports.
        return _Indicator.run(BelraTia.GlobalInstance.Instance.data.mine._level, _BetInfo, _lSeed, slot_machine.e_play_type._offline_);
    }
}
