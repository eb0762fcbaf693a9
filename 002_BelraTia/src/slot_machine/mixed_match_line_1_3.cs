/*
 * Scores the single payline of a one-row, 3-cell grid of mixed_symbol values and adds at most one
 * result to the caller's list. It first tries an exact-id run from the left reel with wild
 * substitution, paid through is_in_per_line_count. If that does not pay, it retries with a looser
 * run in which symbols only need to share is_bar_any or is_7_any, paid through the bar table and
 * then the 7 mixed table. Both passes count the wilds inside the run and store that count in the
 * result.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace slot_machine
{
    /*
    ライン比較器 / 1*3   ※ スロットのマス数“3”の場合にしか使えない

    注意：設計の関係上 mixed_symbol[s_.length]ではなく mixed_symbol[3]
*/
    public class mixed_match_line_1_3 : match_line_1_3
    {
        /// <summary>
        /// Three-reel scratch buffer, reused by every call and overwritten in full from s_ each
        /// time.
        /// </summary>
        private mixed_symbol[] _match = new mixed_symbol[3];

        public mixed_match_line_1_3 ()
        {
        }

        /// <summary>
        /// Returns false on null arguments, a length other than 3, or a null pooled result.
        /// Otherwise it returns true, whether or not anything paid.
        /// </summary>
        public bool match (
            mixed_symbol[] s_,
            ref List<result<mixed_symbol>> o_l_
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

            if (s_.Length !=
                        1 * 3) {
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
            var this_wild_count = (byte)0;

            this_line_result = 0UL;

            System.Array.Clear (this._match, 0, this._match.Length);

            // With one row there are no line masks to test: reel j is simply cell j.
            for (var j = 0;
                    j < 1 * 3;
                    ++j) {
                this._match[j] = s_[j];
            }


            this_wild_count = 0;

            // first symbol...
            var this_match = this._match[0];

            // Unlike the multi-row matchers, a bonus first symbol ends the call even when it is
            // also wild. In that case the mixed pass is not tried either.
            if (this_match.is_scatter() ||
                        this_match.is_bonus()) {
                return true;
            }

            // this_wild_count counts the wilds inside the run: the first reel here, and each later
            // reel that is itself wild.
            if (this_match.is_wild()) {
                ++this_wild_count;
            }

            this_line_result = match_line._mask_[0];

            //match...
            for (var i = 1;
                    i < this._match.Length;
                    ++i) {
                // The same wild-led reference swap as the multi-row matchers. A reel whose
                // per_line list is empty, or whose first count is 0, stops the run.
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

                if (this._match[i].is_wild()) {
                    ++this_wild_count;
                }

                this_line_result |= match_line._mask_[i];
            }
            //match...

            per_line pl = null;
            var match_count = 0u;

            // Only 3 (reels 0-1) and 7 (reels 0-2) can occur here. A run of just the first reel
            // leaves the count at 0.
            switch (this_line_result) {
                case 3: {
                        match_count = 2;
                        break;
                    }

                case 7: {
                        match_count = 3;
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
                result<mixed_symbol> result_ = null;

                result_pool<mixed_symbol>.bring_object (ref result_);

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

                result_.set_per_line (
                    ref pl
                );

                result_.set_wild_count (this_wild_count);


                var symbol_buf = new List<mixed_symbol>();

                for (var i = 0;
                        i < match_count;
                        ++i) {
                    symbol_buf.Add (this._match[i]);
                }

                result_.set_symbol_buf (ref symbol_buf);


                o_l_.Add (result_);

                // An exact match returns here, so the mixed pass never adds a second result.
                return true;
            }

            // The mixed pass starts again from reel 0, with its own wild count and run value.
            this_wild_count = 0;

            this_line_result = 0UL;

            // first symbol...
            this_match = this._match[0];

            if (this_match.is_wild()) {
                ++this_wild_count;
            }

            this_line_result = match_line._mask_[0];

            //match...
            for (var i = 1;
                    i < this._match.Length;
                    ++i) {
                // Here the wild reference is swapped without the per_line check used in the first
                // pass.
                if (this_match.is_wild()) {
                    this_match = this._match[i];
                }

                // A reel extends the run when it and the reference both answer is_bar_any, or both
                // answer is_7_any. A wild reel extends the run only if it also passes one of those
                // checks. Example: reels W, A, B, where A and B have different ids but both answer
                // is_bar_any. The first pass reaches only 2 reels and, if A does not pay for 2,
                // continues on. Here W is counted, A becomes the reference, and B extends the run
                // to 7, giving count 3 and wild count 1.
                if ((this_match.is_bar_any() &&
                            this._match[i].is_bar_any()) ||
                            (this_match.is_7_any() &&
                             this._match[i].is_7_any())) {
                    if (this._match[i].is_wild()) {
                        ++this_wild_count;
                    }

                    this_line_result |= match_line._mask_[i];
                } else {
                    break;
                }
            }
            //match...

            pl = null;
            match_count = 0;

            switch (this_line_result) {
                case 3: {
                        match_count = 2;
                        break;
                    }

                case 7: {
                        match_count = 3;
                        break;
                    }

                default: {
                        break;
                    }
            }


            // The bar table is tried first and wins. The 7 table is asked only when the bar table
            // refuses, with the same count and the same pl variable.
            if (0 < match_count &&
                        this_match.is_in_bar_any_mixed_per_line_count (match_count, ref pl)
               )
            {
                result<mixed_symbol> result_ = null;

                result_pool<mixed_symbol>.bring_object (ref result_);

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

                result_.set_per_line (
                    ref pl
                );

                result_.set_wild_count (this_wild_count);


                var symbol_buf = new List<mixed_symbol>();

                for (var i = 0;
                        i < match_count;
                        ++i) {
                    symbol_buf.Add (this._match[i]);
                }

                result_.set_symbol_buf (ref symbol_buf);


                o_l_.Add (result_);

                return true;
            }

            if (0 < match_count &&
                        this_match.is_in_7_any_mixed_per_line_count (match_count, ref pl)
               )
            {
                result<mixed_symbol> result_ = null;

                result_pool<mixed_symbol>.bring_object (ref result_);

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

                result_.set_per_line (
                    ref pl
                );

                result_.set_wild_count (this_wild_count);


                var symbol_buf = new List<mixed_symbol>();

                for (var i = 0;
                        i < match_count;
                        ++i) {
                    symbol_buf.Add (this._match[i]);
                }

                result_.set_symbol_buf (ref symbol_buf);


                o_l_.Add (result_);
            }


            this_line_result = 0UL;

            return true;
        }
    };
}
