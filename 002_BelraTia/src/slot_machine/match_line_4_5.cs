/*
 * Finds the winning paylines on grids of 20, 25, 30, 35 and 40 cells, with one class for each
 * size, and reads every grid as rows of 5 reels. Each constructor copies the first N line bitmasks
 * from the matching match_line table. For every stored line, match collects the cells that line
 * covers onto one slot per reel. It then scores the longest run from the leftmost reel, letting
 * wilds substitute. For each run of 2 to 5 reels that is_in_per_line_count accepts, it takes a
 * result from result_pool and appends it to the caller's list. The per-reel buffer _match is an
 * instance field that every line and every call reuses. Only the 20-cell class also stores the
 * matched symbols in each result.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace slot_machine
{
    /*
    ライン比較器 / 4*5   ※ スロットのマス数“20”の場合にしか使えない

    注意：設計の関係上 symbol[s_.length / 5]ではなく symbol[5]
*/
    public class match_line_4_5
    {
        /// <summary>
        /// Line bitmasks in the order they were copied from the table. Each value selects the cells
        /// of one payline and is also stored in the result as its line number.
        /// </summary>
        protected readonly List<ulong> _line_l = new List<ulong>();

        /// <summary>
        /// Scratch buffer holding the reel symbols of the line being scored. Cells are folded onto
        /// it by index modulo 5, so if a line covered two cells in one column, the later cell would
        /// overwrite the earlier one.
        /// </summary>
        private symbol[] _match = new symbol[5];

        public match_line_4_5(uint use_line_size = 100)
        {
            // Requests larger than the table are clamped to its length. For example, asking for
            // 100 lines from a table of 40 would store 40, and get_use_line_size would then report
            // 40.
            if (use_line_size > match_line._4_5_.Length) {
                use_line_size = (uint)match_line._4_5_.Length;
            }

            for (var i = 0;
                    i < use_line_size;
                    ++i) {
                this._line_l.Add (match_line._4_5_[i]);
            }

            System.Array.Clear (this._match, 0, this._match.Length);
            // [memo] slot設定用クラスでマシン生成時に1回だけ実行すれば超高速
        }

        public uint get_use_line_size()
        {
            return (uint)this._line_l.Count;
        }

        /// <summary>
        /// Appends to o_l_ without clearing it, so entries from earlier calls stay in the list.
        /// Returns false on null arguments, on a grid that is not exactly 20 cells, or when the
        /// pool hands back null. In that last case, results already added for earlier lines remain
        /// in o_l_.
        /// </summary>
        public bool match(
            symbol[] s_,
            ref List<result<symbol>> o_l_
        )
        {
            // A null grid or list is logged with this file and line, and nothing is scored.
            if (s_ == null || o_l_ == null) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "( {0}:{1} )",
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }

            // The grid must be 4 rows of 5 reels flattened row by row. Any other length is logged
            // with its size and rejected before any line is looked at.
            if (s_.Length !=
                        4 * 5) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "{0} ( {1}:{2} )",
                    s_.Length,
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }


            var this_line_result = (ulong)0;


            // Lines are scored in _line_l order, so results appear in o_l_ in that same order.
            foreach (ulong this_line in this._line_l) {
                this_line_result = 0UL;

                // Clearing is needed because the buffer is shared. Without it, a reel this line
                // does not cover would keep the symbol left over from the previous line.
                System.Array.Clear (this._match, 0, this._match.Length);

                for (var i = 0;
                        i < 4 * 5;
                        ++i) {
                    // A cell belongs to the line only when every bit of its mask is set in the
                    // line value. For example, cell 12 sits in row 2 on reel 12 % 5 = 2, so if the
                    // line includes it, s_[12] becomes the reel-2 symbol.
                    if (match_line._mask_[i] !=
                                (this_line & match_line._mask_[i])) {
                        continue;
                    }

                    this._match[i % 5] = s_[i];
                }


                // first symbol...
                var this_match = this._match[0];

                // A line whose leftmost reel shows a scatter never pays through this matcher.
                if (this_match.is_scatter()) {
                    continue;
                }

                // A bonus symbol on the leftmost reel also skips the line, unless that symbol also
                // reports itself as wild.
                if (this_match.is_bonus() &&
                            !this_match.is_wild()) {
                    continue;
                }


                // The run always contains the leftmost reel. Each later reel that continues it ORs
                // in its mask, and the loop stops at the first reel that breaks it, so the value
                // covers only a prefix of reels.
                this_line_result = match_line._mask_[0];

                //match...
                for (var i = 1;
                        i < this._match.Length;
                        ++i) {
                    // While the reference symbol is wild, it is swapped for the current reel's
                    // symbol, so a run opened by wilds takes the id of its first real symbol. If
                    // that symbol's per_line list is empty or its first count is 0, the swap is
                    // refused and the run ends before that reel.
                    if (this_match.is_wild()) {
                        //I don't want to loot free-spin when I get 20 roll reset.
                        //At this time per_line.----->count is 0.
                        //So I check it whether or not count is bigger than 0 or not , here.
                        if (
                            0 == this._match[i].get_per_line().Count
                            ||
                            0 == this._match[i].get_per_line()[0].get_count()
                        ) {
                            break;
                        } else {
                            this_match = this._match[i];
                        }
                    }

                    // A reel continues the run if it has the reference id or is itself wild.
                    // Example: reels W, A, A, B, A, with A's per_line accepted. Reel 1 makes A the
                    // reference, reels 1 and 2 add their masks, and reel 3 (B) stops the run.
                    if (this_match.get_id() !=
                                this._match[i].get_id() &&
                                !this._match[i].is_wild()) {
                        break;
                    }


                    this_line_result |= match_line._mask_[i];
                }
                //match...

                per_line pl = null;
                var match_count = 0u;

                // Only four accumulated values produce a count. 3, 7, 15 and 31 have the lowest 2,
                // 3, 4 and 5 bits set, which matches runs over reels 0-1, 0-2, 0-3 and 0-4 when
                // those reel masks are bits 0 to 4. A run of just the first reel, or any other
                // value, leaves match_count at 0, and the line pays nothing.
                switch (this_line_result) {
                    case 3: {
                            match_count = 2;
                            break;
                        }

                    case 7: {
                            match_count = 3;
                            break;
                        }

                    case 15: {
                            match_count = 4;
                            break;
                        }

                    case 31: {
                            match_count = 5;
                            break;
                        }

                    default: {
                            break;
                        }
                }


                // The reference symbol decides the payout. is_in_per_line_count is asked about
                // this run length, and when it returns true, the per_line it left in pl goes into
                // the result. A wild-led run is therefore paid as its first accepted real symbol,
                // or as the wild itself if no swap happened.
                if (0 < match_count &&
                            this_match.is_in_per_line_count (match_count, ref pl)
                   )
                {
                    result<symbol> result_ = null;

                    // Results come from result_pool, so each one may be a reused object. init runs
                    // on it before any setter.
                    result_pool<symbol>.bring_object (ref result_);

                    // A null from the pool ends the whole call with false, and the remaining lines
                    // are not scored.
                    if (result_ == null) {
                        var st_frame = new StackFrame (true);

                        log_tool.log (
                            "( {0}:{1} )",
                            st_frame.GetFileName(),
                            st_frame.GetFileLineNumber().ToString()
                        );

                        return false;
                    }


                    result_.init();
                    result_.set_symbol (ref this_match);
                    // The line is recorded by its bitmask value, not by its position in _line_l.
                    result_.set_line_no (this_line);

                    result_.set_per_line (
                        ref pl
                    );


                    // A new list for each result holds the grid symbols of reels 0 to
                    // match_count-1, wilds included. set_symbol, by contrast, received the
                    // reference symbol.
                    var symbol_buf = new List<symbol>();

                    for (var i = 0;
                            i < match_count;
                            ++i) {
                        symbol_buf.Add (this._match[i]);
                    }

                    result_.set_symbol_buf (ref symbol_buf);


                    // o_l_ is only appended to, so one grid can add up to one result per stored
                    // line.
                    o_l_.Add (result_);
                }
            }

            // Also true when no line paid. A caller tells a loss from a win by whether o_l_ grew.
            return true;
        }
    };

    /*
    ライン比較器 / 5*5   ※ スロットのマス数“25”の場合にしか使えない

    注意：設計の関係上 symbol[s_.length / 5]ではなく symbol[5]
*/
    class match_line_5_5
    {
        protected readonly List<ulong> _line_l = new List<ulong>();

        private symbol[] _match = new symbol[5];

        /// <summary>
        /// Built like the 20-cell matcher, but over match_line._5_5_. It asks for 60 lines by
        /// default and clamps the request to that table's length.
        /// </summary>
        public match_line_5_5(uint use_line_size = 60)
        {
            if (use_line_size > match_line._5_5_.Length) {
                use_line_size = (uint)match_line._5_5_.Length;
            }

            for (var i = 0;
                    i < use_line_size;
                    ++i) {
                this._line_l.Add (match_line._5_5_[i]);
            }

            System.Array.Clear (this._match, 0, this._match.Length);
            // [memo] slot設定用クラスでマシン生成時に1回だけ実行すれば超高速
        }

        public uint get_use_line_size()
        {
            return (uint)this._line_l.Count;
        }

        public bool match(
            symbol[] s_,
            ref List<result<symbol>> o_l_
        )
        {
            if (s_ == null || o_l_ == null) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "( {0}:{1} )",
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }

            // Requires 25 cells, 5 rows of 5 reels flattened row by row. Other lengths are logged
            // and rejected.
            if (s_.Length !=
                        5 * 5) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "{0} ( {1}:{2} )",
                    s_.Length,
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }


            var this_line_result = (ulong)0;


            foreach (ulong this_line in this._line_l) {
                this_line_result = 0UL;

                // Cleared for each line, so a reel the line misses cannot keep the previous line's
                // symbol.
                System.Array.Clear (this._match, 0, this._match.Length);

                for (var i = 0;
                        i < 5 * 5;
                        ++i) {
                    // Tests cells 0 to 24. For example, cell 17 goes to reel 17 % 5 = 2 when the
                    // line includes it.
                    if (match_line._mask_[i] !=
                                (this_line & match_line._mask_[i])) {
                        continue;
                    }

                    this._match[i % 5] = s_[i];
                }


                // first symbol...
                var this_match = this._match[0];

                if (this_match.is_scatter()) {
                    continue;
                }

                if (this_match.is_bonus() &&
                            !this_match.is_wild()) {
                    continue;
                }


                this_line_result = match_line._mask_[0];

                //match...
                for (var i = 1;
                        i < this._match.Length;
                        ++i) {
                    // The wild-led reference swap and its per_line guard work as in the 20-cell
                    // matcher, so the run takes its first real symbol's id.
                    if (this_match.is_wild()) {
                        //I don't want to loot free-spin when I get 20 roll reset.
                        //At this time per_line.----->count is 0.
                        //So I check it whether or not count is bigger than 0 or not , here.
                        if (
                            0 == this._match[i].get_per_line().Count
                            ||
                            0 == this._match[i].get_per_line()[0].get_count()
                        ) {
                            break;
                        } else {
                            this_match = this._match[i];
                        }
                    }

                    if (this_match.get_id() !=
                                this._match[i].get_id() &&
                                !this._match[i].is_wild()) {
                        break;
                    }


                    this_line_result |= match_line._mask_[i];
                }
                //match...

                per_line pl = null;
                var match_count = 0u;

                // With five reels, 31 is the longest possible run. A run of one reel still leaves
                // the count at 0.
                switch (this_line_result) {
                    case 3: {
                            match_count = 2;
                            break;
                        }

                    case 7: {
                            match_count = 3;
                            break;
                        }

                    case 15: {
                            match_count = 4;
                            break;
                        }

                    case 31: {
                            match_count = 5;
                            break;
                        }

                    default: {
                            break;
                        }
                }


                if (0 < match_count &&
                            this_match.is_in_per_line_count (match_count, ref pl)
                   )
                {
                    result<symbol> result_ = null;

                    result_pool<symbol>.bring_object (ref result_);

                    if (result_ == null) {
                        var st_frame = new StackFrame (true);

                        log_tool.log (
                            "( {0}:{1} )",
                            st_frame.GetFileName(),
                            st_frame.GetFileLineNumber().ToString()
                        );

                        return false;
                    }


                    // Unlike the 20-cell matcher, no symbol_buf is set here. These results hold
                    // only the reference symbol, the line bitmask and per_line.
                    result_.init();
                    result_.set_symbol (ref this_match);
                    result_.set_line_no (this_line);

                    result_.set_per_line (
                        ref pl
                    );

                    o_l_.Add (result_);
                }
            }

            return true;
        }
    };

    /*
    ライン比較器 / 6*5   ※ スロットのマス数“30”の場合にしか使えない

    注意：設計の関係上 symbol[s_.length / 5]ではなく symbol[5]
*/
    class match_line_6_5
    {
        protected readonly List<ulong> _line_l = new List<ulong>();

        private symbol[] _match = new symbol[5];

        /// <summary>
        /// Copies up to 70 lines from match_line._6_5_ by default, clamped to that table's length.
        /// </summary>
        public match_line_6_5(uint use_line_size = 70)
        {
            if (use_line_size > match_line._6_5_.Length) {
                use_line_size = (uint)match_line._6_5_.Length;
            }

            for (var i = 0;
                    i < use_line_size;
                    ++i) {
                this._line_l.Add (match_line._6_5_[i]);
            }

            System.Array.Clear (this._match, 0, this._match.Length);
            // [memo] slot設定用クラスでマシン生成時に1回だけ実行すれば超高速
        }

        public uint get_use_line_size()
        {
            return (uint)this._line_l.Count;
        }

        public bool match(
            symbol[] s_,
            ref List<result<symbol>> o_l_
        )
        {
            if (s_ == null || o_l_ == null) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "( {0}:{1} )",
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }

            // Requires 30 cells, 6 rows of 5 reels. Other lengths are logged and rejected.
            if (s_.Length !=
                        6 * 5) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "{0} ( {1}:{2} )",
                    s_.Length,
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }


            var this_line_result = (ulong)0;


            // Here the foreach converts each stored ulong line to uint. The cell tests and
            // set_line_no both use that 32-bit value.
            foreach (uint this_line in this._line_l) {
                this_line_result = 0UL;

                System.Array.Clear (this._match, 0, this._match.Length);

                for (var i = 0;
                        i < 6 * 5;
                        ++i) {
                    // Tests cells 0 to 29. For example, cell 28 maps to reel 28 % 5 = 3.
                    if (match_line._mask_[i] !=
                                (this_line & match_line._mask_[i])) {
                        continue;
                    }

                    this._match[i % 5] = s_[i];
                }


                // first symbol...
                var this_match = this._match[0];

                if (this_match.is_scatter()) {
                    continue;
                }

                if (this_match.is_bonus() &&
                            !this_match.is_wild()) {
                    continue;
                }


                // As in the other matchers, the run starts with reel 0's mask. It grows only while
                // reels match the reference id or are wild.
                this_line_result = match_line._mask_[0];

                //match...
                for (var i = 1;
                        i < this._match.Length;
                        ++i) {
                    if (this_match.is_wild()) {
                        //I don't want to loot free-spin when I get 20 roll reset.
                        //At this time per_line.----->count is 0.
                        //So I check it whether or not count is bigger than 0 or not , here.
                        if (
                            0 == this._match[i].get_per_line().Count
                            ||
                            0 == this._match[i].get_per_line()[0].get_count()
                        ) {
                            break;
                        } else {
                            this_match = this._match[i];
                        }
                    }

                    if (this_match.get_id() !=
                                this._match[i].get_id() &&
                                !this._match[i].is_wild()) {
                        break;
                    }


                    this_line_result |= match_line._mask_[i];
                }
                //match...

                per_line pl = null;
                var match_count = 0u;

                switch (this_line_result) {
                    case 3: {
                            match_count = 2;
                            break;
                        }

                    case 7: {
                            match_count = 3;
                            break;
                        }

                    case 15: {
                            match_count = 4;
                            break;
                        }

                    case 31: {
                            match_count = 5;
                            break;
                        }

                    default: {
                            break;
                        }
                }


                // A result is pooled and appended only for runs of 2 to 5 reels that
                // is_in_per_line_count accepts for the reference symbol.
                if (0 < match_count &&
                            this_match.is_in_per_line_count (match_count, ref pl)
                   )
                {
                    result<symbol> result_ = null;

                    result_pool<symbol>.bring_object (ref result_);

                    if (result_ == null) {
                        var st_frame = new StackFrame (true);

                        log_tool.log (
                            "( {0}:{1} )",
                            st_frame.GetFileName(),
                            st_frame.GetFileLineNumber().ToString()
                        );

                        return false;
                    }


                    // No symbol_buf is filled, so these results carry only the symbol, the line
                    // value and per_line.
                    result_.init();
                    result_.set_symbol (ref this_match);
                    result_.set_line_no (this_line);

                    result_.set_per_line (
                        ref pl
                    );

                    o_l_.Add (result_);
                }
            }

            return true;
        }
    };

    /*
    ライン比較器 / 7*5   ※ スロットのマス数“35”の場合にしか使えない

    注意：設計の関係上 symbol[s_.length / 5]ではなく symbol[5]
*/
    class match_line_7_5
    {
        protected readonly List<ulong> _line_l = new List<ulong>();

        private symbol[] _match = new symbol[5];

        /// <summary>
        /// Copies up to 80 lines from match_line._7_5_ by default, clamped to that table's length.
        /// </summary>
        public match_line_7_5(uint use_line_size_ = 80)
        {
            if (use_line_size_ > match_line._7_5_.Length) {
                use_line_size_ = (uint)match_line._7_5_.Length;
            }

            for (var i = 0;
                    i < use_line_size_;
                    ++i) {
                this._line_l.Add (match_line._7_5_[i]);
            }

            System.Array.Clear (this._match, 0, this._match.Length);
            // [memo] slot設定用クラスでマシン生成時に1回だけ実行すれば超高速
        }

        public uint get_use_line_size()
        {
            return (uint)this._line_l.Count;
        }

        public bool match(
            symbol[] s_,
            ref List<result<symbol>> o_l_
        )
        {
            if (s_ == null || o_l_ == null) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "( {0}:{1} )",
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }

            // Requires 35 cells, 7 rows of 5 reels. Other lengths are logged and rejected.
            if (s_.Length !=
                        7 * 5) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "{0} ( {1}:{2} )",
                    s_.Length,
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }


            var this_line_result = (ulong)0;


            foreach (ulong this_line in this._line_l) {
                this_line_result = 0UL;

                System.Array.Clear (this._match, 0, this._match.Length);

                // Tests cells 0 to 34. For example, cell 33 lands on reel 33 % 5 = 3.
                for (var i = 0;
                        i < 7 * 5;
                        ++i) {
                    if (match_line._mask_[i] !=
                                (this_line & match_line._mask_[i])) {
                        continue;
                    }

                    this._match[i % 5] = s_[i];
                }


                // first symbol...
                var this_match = this._match[0];

                // Scatter-led lines, and bonus-led lines that are not wild, are skipped exactly as
                // in the 20-cell matcher.
                if (this_match.is_scatter()) {
                    continue;
                }

                if (this_match.is_bonus() &&
                            !this_match.is_wild()) {
                    continue;
                }


                this_line_result = match_line._mask_[0];

                //match...
                for (var i = 1;
                        i < this._match.Length;
                        ++i) {
                    if (this_match.is_wild()) {
                        //I don't want to loot free-spin when I get 20 roll reset.
                        //At this time per_line.----->count is 0.
                        //So I check it whether or not count is bigger than 0 or not , here.
                        if (
                            0 == this._match[i].get_per_line().Count
                            ||
                            0 == this._match[i].get_per_line()[0].get_count()
                        ) {
                            break;
                        } else {
                            this_match = this._match[i];
                        }
                    }

                    if (this_match.get_id() !=
                                this._match[i].get_id() &&
                                !this._match[i].is_wild()) {
                        break;
                    }


                    this_line_result |= match_line._mask_[i];
                }
                //match...

                per_line pl = null;
                var match_count = 0u;

                switch (this_line_result) {
                    case 3: {
                            match_count = 2;
                            break;
                        }

                    case 7: {
                            match_count = 3;
                            break;
                        }

                    case 15: {
                            match_count = 4;
                            break;
                        }

                    case 31: {
                            match_count = 5;
                            break;
                        }

                    default: {
                            break;
                        }
                }


                // Pays only when the run covers 2 to 5 reels and the reference symbol's per_line
                // table accepts that count.
                if (0 < match_count &&
                            this_match.is_in_per_line_count (match_count, ref pl)
                   )
                {
                    result<symbol> result_ = null;

                    result_pool<symbol>.bring_object (ref result_);

                    if (result_ == null) {
                        var st_frame = new StackFrame (true);

                        log_tool.log (
                            "( {0}:{1} )",
                            st_frame.GetFileName(),
                            st_frame.GetFileLineNumber().ToString()
                        );

                        return false;
                    }


                    // No symbol_buf is stored for results from this class.
                    result_.init();
                    result_.set_symbol (ref this_match);
                    result_.set_line_no (this_line);

                    result_.set_per_line (
                        ref pl
                    );

                    o_l_.Add (result_);
                }
            }

            return true;
        }
    };

    /*
    ライン比較器 / 8*5   ※ スロットのマス数“40”の場合にしか使えない

    注意：設計の関係上 symbol[s_.length / 5]ではなく symbol[5]
*/
    class match_line_8_5
    {
        protected readonly List<ulong> _line_l = new List<ulong>();

        private symbol[] _match = new symbol[5];

        /// <summary>
        /// Copies up to 90 lines from match_line._8_5_ by default, clamped to that table's length.
        /// </summary>
        public match_line_8_5(uint use_line_size_ = 90)
        {
            if (use_line_size_ > match_line._8_5_.Length) {
                use_line_size_ = (uint)match_line._8_5_.Length;
            }

            for (var i = 0;
                    i < use_line_size_;
                    ++i) {
                this._line_l.Add (match_line._8_5_[i]);
            }

            System.Array.Clear (this._match, 0, this._match.Length);
            // [memo] slot設定用クラスでマシン生成時に1回だけ実行すれば超高速
        }

        public uint get_use_line_size()
        {
            return (uint)this._line_l.Count;
        }

        public bool match(
            symbol[] s_,
            ref List<result<symbol>> o_l_
        )
        {
            if (s_ == null || o_l_ == null) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "( {0}:{1} )",
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }

            // Requires 40 cells, 8 rows of 5 reels. Other lengths are logged and rejected.
            if (s_.Length !=
                        8 * 5) {
                var st_frame = new StackFrame (true);

                log_tool.log (
                    "{0} ( {1}:{2} )",
                    s_.Length,
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                return false;
            }


            var this_line_result = (ulong)0;


            foreach (ulong this_line in this._line_l) {
                this_line_result = 0UL;

                System.Array.Clear (this._match, 0, this._match.Length);

                // Tests cells 0 to 39. For example, cell 39 is the last row's reel 39 % 5 = 4.
                for (var i = 0;
                        i < 8 * 5;
                        ++i) {
                    if (match_line._mask_[i] !=
                                (this_line & match_line._mask_[i])) {
                        continue;
                    }

                    this._match[i % 5] = s_[i];
                }


                // first symbol...
                var this_match = this._match[0];

                if (this_match.is_scatter()) {
                    continue;
                }

                if (this_match.is_bonus() &&
                            !this_match.is_wild()) {
                    continue;
                }


                // The run value starts from reel 0's mask and only ever covers a prefix of reels,
                // since the loop stops at the first mismatch.
                this_line_result = match_line._mask_[0];

                //match...
                for (var i = 1;
                        i < this._match.Length;
                        ++i) {
                    if (this_match.is_wild()) {
                        //I don't want to loot free-spin when I get 20 roll reset.
                        //At this time per_line.----->count is 0.
                        //So I check it whether or not count is bigger than 0 or not , here.
                        if (
                            0 == this._match[i].get_per_line().Count
                            ||
                            0 == this._match[i].get_per_line()[0].get_count()
                        ) {
                            break;
                        } else {
                            this_match = this._match[i];
                        }
                    }

                    if (this_match.get_id() !=
                                this._match[i].get_id() &&
                                !this._match[i].is_wild()) {
                        break;
                    }


                    this_line_result |= match_line._mask_[i];
                }
                //match...

                per_line pl = null;
                var match_count = 0u;

                switch (this_line_result) {
                    case 3: {
                            match_count = 2;
                            break;
                        }

                    case 7: {
                            match_count = 3;
                            break;
                        }

                    case 15: {
                            match_count = 4;
                            break;
                        }

                    case 31: {
                            match_count = 5;
                            break;
                        }

                    default: {
                            break;
                        }
                }


                // Only accepted runs of 2 to 5 reels produce a pooled result. A null from the pool
                // aborts with false.
                if (0 < match_count &&
                            this_match.is_in_per_line_count (match_count, ref pl)
                   )
                {
                    result<symbol> result_ = null;

                    result_pool<symbol>.bring_object (ref result_);

                    if (result_ == null) {
                        var st_frame = new StackFrame (true);

                        log_tool.log (
                            "( {0}:{1} )",
                            st_frame.GetFileName(),
                            st_frame.GetFileLineNumber().ToString()
                        );

                        return false;
                    }


                    // As in the 25- to 35-cell matchers, no symbol_buf is attached to the result.
                    result_.init();
                    result_.set_symbol (ref this_match);
                    result_.set_line_no (this_line);

                    result_.set_per_line (
                        ref pl
                    );

                    o_l_.Add (result_);
                }
            }

            // True even when no line paid.
            return true;
        }
    };
}
