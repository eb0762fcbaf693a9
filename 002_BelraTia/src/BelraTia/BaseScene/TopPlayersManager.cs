/*
 * Keeps the top players ranking as a list of player codes. around_my_rank sends a lookup for the
 * logged-in player, and the response handler replaces the list, which UserData reads to show its
 * top-ranker mark.
 */
using core.foundation;
using BelraTia.protocol.frontend;
using BelraTia.protocol.frontend.ranking;

namespace BelraTia.BaseScene {
    /// <summary>
    /// The top players ranking.
    /// </summary>
    public class TopPlayersManager : CSingleton<TopPlayersManager> {
        public System.Collections.Generic.List<ulong> top_player_codes = new System.Collections.Generic.List<ulong>();

        /// <summary>
        /// Asks the server for the ranking around the player.
        /// </summary>
        public void around_my_rank() {
            top_players_lookup_request pk = null;
            packet_factory.bring_object<top_players_lookup_request>(ref pk);
            pk._user_no = CSingleton<GlobalInstance>.Instance.data.mine._user_no;
            helper.send_formalization_packet<top_players_lookup_request>(ref pk);
        }

        public void on_top_players_lookup(top_players_lookup_response pk_) {
            // The list is cleared first, so each response replaces it rather than adding to it.
            // Zero codes are skipped, so zero never counts as a ranker.
            top_player_codes.Clear();
            foreach (ulong code in pk_._top_player_codes) {
                if (code != 0) {
                    top_player_codes.Add(code);
                }
            }
        }
    }
}
