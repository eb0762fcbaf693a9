/*
 * Sends table join and machine data requests, and applies segment-2 answers to shared state: the
 * joined table number, SlotManager.reel_param and the player's cash. It also claims data-center
 * packets that data_center_worker.pass_to_ring_game accepts, and dispatches seven of their offsets
 * back to that worker's handlers. The on_*_progressive_bonus_response methods keep the latest
 * progressive bonus for each bet id. This state lives in public fields and singleton targets that
 * other code reads, so the order in which answers arrive decides what they hold.
 */
using System.Collections.Generic;

using core.foundation;
using BelraTia.protocol.frontend.data_center;

namespace BelraTia.protocol.frontend.ringgame
{
    /// <summary>
    /// Worker for the table the player plays at. It also takes the data center offsets that
    /// data_center_worker.pass_to_ring_game hands on.
    /// </summary>
    public class ring_game_worker
    {
        /// <summary>
        /// Table the server last confirmed a join for; 0 when none.
        /// </summary>
        public ulong _joined_table_no;
        /// <summary>
        /// Last progressive bonus value received, by bet id.
        /// </summary>
        public Dictionary<ushort, ulong> _progressive_bonus = new Dictionary<ushort, ulong>();

        /// <summary>
        /// Table, user and session key are sent as given; _joined_table_no changes only when the
        /// answer arrives.
        /// </summary>
        public void table_join_request(ulong table_no_, ulong user_no_, ulong server_session_key_)
        {
            table_join_request pk = null;
            packet_factory.bring_object<table_join_request>(ref pk);

            pk._table_no = table_no_;
            pk._user_no = user_no_;
            pk._server_session_key = server_session_key_;
            helper.send_formalization_packet<table_join_request>(ref pk);
        }

        /// <summary>
        /// Asks for the table's machine data; the answer becomes SlotManager.reel_param.
        /// </summary>
        public void machine_data_request(ulong table_no_)
        {
            machine_data_request pk = null;
            packet_factory.bring_object<machine_data_request>(ref pk);

            pk._table_no = table_no_;
            helper.send_formalization_packet<machine_data_request>(ref pk);
        }

        /// <summary>
        /// The data-center check runs first because those packets carry another segment and would
        /// otherwise be rejected by the segment-2 test below. Returns true for every segment-2
        /// packet, even one with an unmatched offset.
        /// </summary>
        public bool packet_process(ref inbound pk_)
        {
            if (pk_.segment() == (int)data_center_worker_segment.seg)
            {
                return on_data_center(ref pk_);
            }
            if (pk_.segment() != (int)ring_game_worker_segment.seg)
            {
                return false;
            }

            switch (pk_.offset())
            {
            case (int)e_offset._sc_table_join_response_:
                {
                    table_join_response pk = null;
                    packet_factory.bring_object<table_join_response>(ref pk);
                    converter.decode<table_join_response>(ref pk_.buffer()._buffer, ref pk, 0);
                    // Stores the table number the server returns, not the one that was requested.
                    _joined_table_no = pk._table_no;
                    packet_factory.return_object<table_join_response>(ref pk);
                }
                break;
            case (int)e_offset._sc_table_unjoin_response_:
                // The unjoin answer is not decoded; receiving it is enough to reset the table to
                // 0.
                _joined_table_no = 0;
                break;
            case (int)e_offset._sc_machine_data_response_:
                {
                    machine_data_response pk = null;
                    packet_factory.bring_object<machine_data_response>(ref pk);
                    converter.decode<machine_data_response>(ref pk_.buffer()._buffer, ref pk, 0);
                    global_data data = CSingleton<GlobalInstance>.Instance.data;
                    // Theme and game ids come from global_data, not from the packet, so they must
                    // already be set for this table when the answer arrives.
                    SlotManager.reel_param = new SlotManager.ReelParam { nThemaId = data._ring_game_theme_id, bGameId = data._ring_game_id, lSeeds = pk._seeds, strBetInfo = pk._bet_info,
                        strSymbolSize = pk._symbol_size, strStrip = pk._strip, strRate = pk._rate, strOption = pk._option, lCoin = pk._coin };
                    packet_factory.return_object<machine_data_response>(ref pk);
                }
                break;
            case (int)e_offset._sc_spin_response_:
                {
                    spin_response pk = null;
                    packet_factory.bring_object<spin_response>(ref pk);
                    converter.decode<spin_response>(ref pk_.buffer()._buffer, ref pk, 0);
                    // The server's balance overwrites mine._cash outright; no local arithmetic on
                    // the bet or win is kept.
                    CSingleton<GlobalInstance>.Instance.data.mine._cash = pk._coin;
                    packet_factory.return_object<spin_response>(ref pk);
                }
                break;
            }
            return true;
        }

        /// <summary>
        /// Decodes, through the data center worker, the offsets it passes on; their error codes are
        /// consumed.
        /// </summary>
        bool on_data_center(ref inbound pk_)
        {
            // pass_to_ring_game decides which data-center packets belong here; when it returns
            // false, this method returns false and the packet is left for another handler.
            data_center_worker worker = Networker.Instance._data_center_worker;
            if (!worker.pass_to_ring_game(ref pk_))
            {
                return false;
            }

            // Only seven offsets are dispatched; any other offset that passed still returns true
            // and is dropped.
            switch (pk_.offset())
            {
            case (int)data_center_worker_offset.egypt_jackpot_data_response:
                worker.on_gold_of_egypt_jackpot_data_response(ref pk_);
                break;
            case (int)data_center_worker_offset.fever_7_progressive_bonus_response:
                worker.on_fever_7_progressive_bonus_response(ref pk_);
                break;
            case (int)data_center_worker_offset.mafia_world_progressive_bonus_response:
                worker.on_mafia_world_progressive_bonus_response(ref pk_);
                break;
            case (int)data_center_worker_offset.goddess_of_greece_progressive_bonus_response:
                worker.on_goddess_of_greece_progressive_bonus_response(ref pk_);
                break;
            case (int)data_center_worker_offset.halloween_party_progressive_bonus_response:
                worker.on_halloween_party_progressive_bonus_response(ref pk_);
                break;
            case (int)data_center_worker_offset.caribbean_progressive_bonus_response:
                worker.on_caribbean_progressive_bonus_response(ref pk_);
                break;
            case (int)data_center_worker_offset.lucky_diamond_progressive_bonus_response:
                worker.on_lucky_diamond_progressive_bonus_response(ref pk_);
                break;
            }
            return true;
        }

        void keep(progressive_bonus_response pk_)
        {
            // Indexer assignment adds or overwrites, so the latest value for each bet id wins.
            // Because the key is only _bet_id, two games using the same bet id share one entry.
            _progressive_bonus[pk_._bet_id] = pk_._jackpot;
        }

        /// <summary>
        /// Each game's packet is passed to keep as a progressive_bonus_response, so all of them
        /// land in the same _progressive_bonus dictionary.
        /// </summary>
        public void on_gold_of_egypt_jackpot_data_response(ref egypt_jackpot_data_response pk_) { keep(pk_); }
        public void on_fever_7_progressive_bonus_response(ref fever_7_progressive_bonus_response pk_) { keep(pk_); }
        public void on_mafia_world_progressive_bonus_response(ref mafia_world_progressive_bonus_response pk_) { keep(pk_); }
        public void on_goddess_of_greece_progressive_bonus_response(ref goddess_of_greece_progressive_bonus_response pk_) { keep(pk_); }
        public void on_halloween_party_progressive_bonus_response(ref halloween_party_progressive_bonus_response pk_) { keep(pk_); }
        public void on_caribbean_progressive_bonus_response(ref caribbean_progressive_bonus_response pk_) { keep(pk_); }
        public void on_lucky_diamond_progressive_bonus_response(ref lucky_diamond_progressive_bonus_response pk_) { keep(pk_); }
        public void on_dazzling_progressive_bonus_response(ref dazzling_progressive_bonus_response pk_) { keep(pk_); }
        public void on_jackpot_star_progressive_bonus_response(ref jackpot_star_progressive_bonus_response pk_) { keep(pk_); }
        public void on_wild_gunman_progressive_bonus_response(ref wild_western_progressive_bonus_response pk_) { keep(pk_); }
        public void on_steampunk_rewind_progressive_bonus_response(ref steampunk_rewind_progressive_bonus_response pk_) { keep(pk_); }
        public void on_magnet_respin_progressive_bonus_response(ref magnet_respin_progressive_bonus_response pk_) { keep(pk_); }
        public void on_beauty_and_the_beast_progressive_bonus_response(ref beauty_and_the_beast_progressive_bonus_response pk_) { keep(pk_); }
        public void on_bank_of_wheel_progressive_bonus_response(ref bank_of_wheel_progressive_bonus_response pk_) { keep(pk_); }
    }
}
