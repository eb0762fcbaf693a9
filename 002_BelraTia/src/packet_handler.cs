using System;

using core.foundation;
using BelraTia;
using BelraTia.protocol.frontend;
using BelraTia.protocol.frontend.ringgame;

/// <summary>
/// Sends what a slot machine reports to its ring game table while it plays.
/// </summary>
public class packet_handler {
    /// <summary>
    /// Bet and win of the spin cs_spin_request reports; the slot manager sets them with each
    /// result.
    /// </summary>
    public ulong _bet_coin;
    public ulong _win_coin;

    static ulong table_no() {
        return CSingleton<GlobalInstance>.Instance.data._ring_game_table_no;
    }

    public void cs_spin_request() {
        spin_request pk = null;
        packet_factory.bring_object<spin_request>(ref pk);
        pk._table_no = table_no();
        pk._bet_coin = _bet_coin;
        pk._win_coin = _win_coin;
        helper.send_formalization_packet<spin_request>(ref pk);
    }

    public void cs_TurnEndFeature() {
        feature_end_notify pk = null;
        packet_factory.bring_object<feature_end_notify>(ref pk);
        pk._table_no = table_no();
        helper.send_formalization_packet<feature_end_notify>(ref pk);
    }

    public void cs_PlayTypeNotify(ushort play_type_) {
        play_type_notify pk = null;
        packet_factory.bring_object<play_type_notify>(ref pk);
        pk._table_no = table_no();
        pk._play_type = play_type_;
        helper.send_formalization_packet<play_type_notify>(ref pk);
    }

    /// <summary>
    /// type_ is a SLOT_BIG_WIN_TYPE value.
    /// </summary>
    public void cs_send_big_win_type(Enum type_) {
        win_message_type_notify pk = null;
        packet_factory.bring_object<win_message_type_notify>(ref pk);
        pk._table_no = table_no();
        pk._win_type = Convert.ToByte(type_);
        helper.send_formalization_packet<win_message_type_notify>(ref pk);
    }
}
