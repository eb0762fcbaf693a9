/*
 * Exercises the slot engine's line matchers, object pool, 64-bit random generator, text data
 * loader and the wild_nightmare, puzzle_heist and piggy_pot machines. Boards come from the shared
 * symbol table S through board, and match calls any matcher's match method by reflection, so one
 * theory covers every line table. Machine tests either load the repository's data file through
 * data and loaded, or use the hand-built Wn reels through the pending subclass. Most machine tests
 * pass a seed to spin and compare two runs, so they rely on the seed fixing every draw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using slot_machine;
using slot_machine.machine;
using slot_machine_net;
using Xunit;

// The slot math engine (002_BelraTia/src/slot_machine, slot_machine_net/data_loader.cs).
public class SlotMachineTests
{
    /// <summary>
    /// Reads its arguments as count, multiple pairs: pays(3, 5, 4, 20) gives two entries, three of
    /// a kind paying 5 and four paying 20.
    /// </summary>
    static List<per_line> pays(params uint[] count_multiple)
    {
        var l = new List<per_line>();
        for (int i = 0; i < count_multiple.Length; i += 2) l.Add(new per_line(count_multiple[i], count_multiple[i + 1]));
        return l;
    }

    // The worked example of jobs.md E2: A, K/Q/J, W (wild), B (bonus), S (scatter).
    static readonly Dictionary<char, symbol> S = new Dictionary<char, symbol>
    {
        ['A'] = new symbol(1, false, false, false, pays(3, 5, 4, 20, 5, 100), 1),
        ['K'] = new symbol(2, false, false, false, pays(3, 2, 4, 10, 5, 50), 1),
        ['Q'] = new symbol(3, false, false, false, pays(3, 2, 4, 10, 5, 50), 1),
        ['J'] = new symbol(4, false, false, false, pays(3, 2, 4, 10, 5, 50), 1),
        ['W'] = new symbol(42, true, false, false, pays(3, 10, 4, 50, 5, 200), 1),
        ['B'] = new symbol(21, false, false, true, pays(0, 0), 1),
        ['S'] = new symbol(31, false, true, false, pays(0, 0), 1),
    };

    /// <summary>
    /// Spaces and slashes only separate rows for the reader, so "KQJSK/AAABQ/JKQJS" becomes 15
    /// symbols in row order, cell index row * 5 + column; a letter missing from S throws
    /// KeyNotFoundException.
    /// </summary>
    static symbol[] board(string rows) => rows.Replace(" ", "").Replace("/", "").Select(c => S[c]).ToArray();

    /// <summary>
    /// Reflection lets the theory call a matcher type chosen by name; results show up because the
    /// matcher fills the same list object passed in args.
    /// </summary>
    static List<result<symbol>> match(object matcher, symbol[] b, out bool ok)
    {
        var l = new List<result<symbol>>();
        var args = new object[] { b, l };
        ok = (bool)matcher.GetType().GetMethod("match").Invoke(matcher, args);
        return l;
    }

    [Theory]
    [InlineData("match_line_3_3", 9, 3)]
    [InlineData("match_line_25_3", 9, 3)]  // 5 lines: threw before _match was sized by column
    [InlineData("match_line_3_5", 15, 5)]
    [InlineData("match_line_25_5", 15, 5)]
    [InlineData("match_line_4_5", 20, 5)]  // 100 lines: line 77 had no cell in columns 0 and 2
    [InlineData("match_line_5_5", 25, 5)]
    [InlineData("match_line_6_5", 30, 5)]
    [InlineData("match_line_7_5", 35, 5)]
    [InlineData("match_line_8_5", 40, 5)]
    public void Matcher_pays_a_wild_led_run_on_every_line_table(string name, int cells, int cols)
    {
        // The class name comes straight from the theory data and is built with a uint argument of
        // 100.
        var t = typeof(match_line).Assembly.GetType("slot_machine." + name);
        var m = Activator.CreateInstance(t, new object[] { 100u });
        // name.Substring(11) drops the eleven characters of "match_line_", so "match_line_3_5"
        // reads the static field "_3_5_"; table[0] is the first line's cell mask.
        var table = (ulong[])typeof(match_line).GetField("_" + name.Substring(11) + "_").GetValue(null);

        // Every cell a different symbol with no pay table: nothing pays.
        var b = Enumerable.Range(0, cells).Select(i => new symbol((uint)(100 + i), false, false, false, null, 1)).ToArray();
        // Distinct ids with null pay tables give no run to pay, yet a board of the right size
        // still reports success.
        Assert.Empty(match(m, b, out bool ok));
        Assert.True(ok);

        // W A A along the first line: the leading wild takes A's part.
        for (int i = 0; i < cells; i++)
            if ((table[0] & match_line._mask_[i]) != 0 && i % cols < 3) b[i] = i % cols == 0 ? S['W'] : S['A'];
        // The loop above put W in column 0 and A in columns 1 and 2 of every cell on the first
        // line, so that line must pay A three times.
        var l = match(m, b, out ok);
        Assert.True(ok);
        var first = l.First(r => r.get_line_no() == table[0]);
        Assert.Same(S['A'], first.get_symbol());
        Assert.Equal(3u, first.get_per_line().get_count());
        // Any other line that crosses those cells may pay too, but only as A.
        Assert.All(l, r => Assert.Same(S['A'], r.get_symbol()));

        // A board one cell too long is refused outright: false, and nothing added.
        Assert.Empty(match(m, new symbol[cells + 1], out ok));
        Assert.False(ok);
    }

    [Fact]
    public void Match_3_5_follows_the_worked_examples_and_erases_runs()
    {
        var m = new match_line_3_5(50);
        var l = new List<result<symbol>>();
        // The middle row reads A A A B Q, and the bonus symbol ends the run at three.
        var b = board("KQJSK/AAABQ/JKQJS");
        Assert.True(m.match(b, ref l));
        var r = Assert.Single(l);
        Assert.Equal(992UL, r.get_line_no());
        // get_3_5_Index turns the returned line number back into its position in the 3x5 table; 0
        // is the first line.
        Assert.Equal(0, match_line.get_3_5_Index(r.get_line_no()));
        // 5 is A's multiple for three of a kind in S.
        Assert.Equal(5UL, r.get_per_line().get_multiple());
        Assert.Equal(new[] { S['A'], S['A'], S['A'] }, r.get_symbol_buf());

        // erase clears only the matched cells: cells 5 to 7 drop to id 0, while B (21) and Q (3)
        // at cells 8 and 9 stay.
        Assert.True(m.erase(ref l, ref b));
        Assert.Equal(new uint[] { 0, 0, 0 }, b.Skip(5).Take(3).Select(s => s.get_id()));
        Assert.Equal(new[] { 21u, 3u }, b.Skip(8).Take(2).Select(s => s.get_id()));
        var small = new symbol[9];
        // A board whose size does not fit the matcher makes erase fail.
        Assert.False(m.erase(ref l, ref small));

        // Two leading wilds: A x4 with wild count 2; a bonus or scatter start pays nothing.
        l.Clear();
        // W W A A B: both wilds stand in for A, so the run counts 4 with wild count 2.
        Assert.True(m.match(board("KQJSK/WWAAB/JKQJS"), ref l));
        r = l.Single(x => x.get_line_no() == 992);
        Assert.Equal(4u, r.get_per_line().get_count());
        Assert.Equal(2, r.get_wild_count());
        l.Clear();
        // Rows of five alike still pay nothing, because a run led by a bonus or scatter is not
        // paid.
        Assert.True(m.match(board("BBBBB/SSSSS/BBBBB"), ref l));
        Assert.Empty(l);
        // A wild runs into a symbol whose pay table starts with count 0: the run stops there.
        l.Clear();
        // Each row starts W then B, and B's pay table has count 0, so no row reaches three.
        Assert.True(m.match(board("WBAAA/WBAAA/WBAAA"), ref l));
        Assert.Empty(l);
        // A board of null cells throws instead of returning false.
        Assert.Throws<NullReferenceException>(() => m.match(new symbol[15], ref l));
    }

    [Fact]
    public void Match_1_3_and_the_mixed_matcher()
    {
        // The static three-cell match returns true only when all three cells are alike.
        Assert.True(match_line_1_3.match(board("AAA")));
        Assert.False(match_line_1_3.match(board("AAK")));

        // A bar pays 3 x 10 as itself and 3 x 4 through the bar group; seven pays 3 x 50 and 3 x
        // 20 through the other group; the wild belongs to both groups.
        mixed_symbol bar(uint id) => new mixed_symbol(id, false, false, false, pays(3, 10), 1, true, false, pays(3, 4), null);
        var seven = new mixed_symbol(7, false, false, false, pays(3, 50), 1, false, true, null, pays(3, 20));
        var wild = new mixed_symbol(9, true, false, false, pays(3, 100), 1, true, true, pays(3, 4), pays(3, 20));
        var m = new mixed_match_line_1_3();
        var l = new List<result<mixed_symbol>>();

        // Three bars with different ids have no plain run, so the any-bar group pays its multiple
        // of 4.
        Assert.True(m.match(new[] { bar(1), bar(2), bar(3) }, ref l));   // any bar
        Assert.Equal(4UL, Assert.Single(l).get_per_line().get_multiple());
        l.Clear();
        var b1 = bar(1);
        // A wild and two identical bars form a plain run paying 10, which is reported instead of
        // the group pay of 4.
        Assert.True(m.match(new[] { wild, b1, b1 }, ref l));             // plain run wins first
        Assert.Equal(10UL, Assert.Single(l).get_per_line().get_multiple());
        Assert.Equal(1, l[0].get_wild_count());
        l.Clear();
        // A seven between two bars fits no plain run and no single group, so nothing pays.
        Assert.True(m.match(new[] { bar(1), seven, bar(2) }, ref l));
        Assert.Empty(l);
        // A one-cell board does not fit the 1x3 matcher and is refused.
        Assert.False(m.match(new[] { seven }, ref l));
    }

    [Fact]
    public void Memory_pool_refills_and_rejects_size_zero()
    {
        // A pool of size zero is rejected when it is built.
        Assert.Throws<ArgumentException>(() => new memory_pool<per_line_box>(0));
        var p = new memory_pool<per_line_box>(1);
        per_line_box a = null, b = null;
        p.bring_object(ref a);
        // The pool's single object went to a, so bring_object has to make a fresh one for b.
        p.bring_object(ref b);   // empty: a new one
        Assert.NotNull(b);
        Assert.NotSame(a, b);
        // Returning clears the caller's reference, so the returned object cannot still be used
        // through a.
        p.return_object(ref a);
        Assert.Null(a);
        // The object just returned is available again.
        p.bring_object(ref a);
        Assert.NotNull(a);
    }
    /// <summary>
    /// An empty class is enough to pool, since the pool only hands instances out and takes them
    /// back.
    /// </summary>
    public class per_line_box { }

    [Fact]
    public void Mersenne_twister_64_reference_value_and_range()
    {
        var g = new mersenne_twister(5489);
        ulong x = 0;
        for (int i = 0; i < 10000; i++) x = g.rand(ulong.MaxValue);
        // Seed 5489 and 10000 draws must reach this fixed 64-bit value, which pins down the
        // generator's exact output sequence.
        Assert.Equal(9981545732273789042UL, x);
        g.reset_seed(5489);
        var first = g.rand(ulong.MaxValue);
        g.reset_seed(5489);
        // After the same reset, rand(6) equals the raw first draw mod 7, so the bound is
        // inclusive: 0 to 6.
        Assert.Equal(first % 7, g.rand(6));
    }

    // ---- data loader and machines ----

    static Dictionary<string, string> data([CallerFilePath] string here = "")
    {
        // Splits the file into sections: a "[name]" line starts one, later lines are appended with
        // a newline, and lines before any header are ignored.
        var d = new Dictionary<string, string>();
        string key = null;
        // The repository's data file, found upward from this source file or from the test binaries.
        string path = null;
        // Searches upward from the source file's folder first, then from the test binaries; if
        // neither finds the file, path stays null and ReadAllLines throws.
        foreach (var start in new[] { Path.GetDirectoryName(here), AppContext.BaseDirectory })
            for (var dir = start; path == null && !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
                if (File.Exists(Path.Combine(dir, "002_BelraTia/data/puzzle_heist.txt"))) path = Path.Combine(dir, "002_BelraTia/data/puzzle_heist.txt");
        foreach (var line in File.ReadAllLines(path))
        {
            // A repeated header starts its section over from empty.
            if (line.StartsWith("[")) { key = line.Trim('[', ']'); d[key] = ""; }
            else if (key != null) d[key] += line + "\n";
        }
        return d;
    }

    /// <summary>
    /// Loads every section in the order the loader needs: strips resolve ids against the symbols
    /// read first, and reel rates are checked against the bets, dropping bets without rates.
    /// </summary>
    class loaded
    {
        public List<bet_info> bets; public List<symbol> symbols; public List<reel<symbol>> reels;
        public List<base_reel_decision> bases; public List<reel_decision> decisions;
        public slot.care_rule_manager care; public puzzle_heist.bonus_manager bonus;
        public loaded(Dictionary<string, string> d)
        {
            data_loader.read_bet_info(d["bet_info"], out bets);
            data_loader.read_symbol(d["symbol"], out symbols);
            data_loader.read_strip(d["strip"], ref symbols, out reels, 3);
            data_loader.read_reel_rate(d["rate"], ref bets, out bases, out decisions);
            data_loader.read_puzzle_heist_option(d["option"], ref bonus);
            data_loader.get_care_rule_manager_option(d["option"], out care);
        }
        /// <summary>
        /// Each call builds a new machine from the same loaded lists, so two machines start alike
        /// and seeded runs can be compared.
        /// </summary>
        public puzzle_heist heist() => new puzzle_heist(ref symbols, ref reels, ref bases, ref decisions, ref care, ref bonus);
    }

    [Fact]
    public void Data_loader_reads_the_puzzle_heist_data_and_rejects_malformed_text()
    {
        var d = data();
        var x = new loaded(d);
        Assert.Equal(7, x.bets.Count);
        Assert.Equal(25000UL, x.bets[5].get_total_bet());
        var wild = x.symbols.Single(s => s.get_id() == 42);
        Assert.True(wild.is_wild() && wild.is_bonus());
        Assert.Equal(5, x.reels.Count);
        Assert.Equal(24, x.reels[0].GetStrip[4].GetStripList.Count);
        // The last entry on the strip is the same object as the first loaded symbol, not a copy.
        Assert.Same(x.symbols[0], x.reels[0].GetStrip[4].GetStripList.Last());
        Assert.Equal(e_reel_type._feature_, x.reels[4].get_reel_type());
        Assert.Equal(7, x.bases.Count);
        Assert.Equal(21, x.decisions.Count);
        ushort need = 0, limit = 0;
        x.bonus.get_collect(2, ref need, ref limit);
        Assert.Equal("10/30", need + "/" + limit);
        // For these inputs the care rule gives 101 for 10 and level 1, and for 11 returns false
        // with 1.
        Assert.True(x.care.is_type_1(10, 1, out uint idx));
        Assert.Equal(101u, idx);
        Assert.False(x.care.is_type_1(11, 1, out idx));
        Assert.Equal(1u, idx);

        // A bet without base rates is dropped.
        var bets = new List<bet_info> { new bet_info(1, 1, 50), new bet_info(2, 1, 50) };
        // Only bet 1 has base rates, so bet 2 is removed from the list passed in.
        data_loader.read_reel_rate("base,1,reel_1:1", ref bets, out _, out _);
        Assert.Equal(1u, bets.Single().get_id());

        var syms = x.symbols;
        // Each call fails on one bad input: an unknown symbol id, an unknown reel name, a
        // malformed symbol line, too few bet fields, a bet id missing from the list, and a bad
        // puzzle option.
        Assert.Throws<FormatException>(() => data_loader.read_strip("base,reel_1,1 2 99", ref syms, out _, 3));
        Assert.Throws<FormatException>(() => data_loader.read_strip("base,reel_99,1", ref syms, out _, 3));
        Assert.Throws<FormatException>(() => data_loader.read_symbol("1,-,1,3-5", out _));
        Assert.Throws<FormatException>(() => data_loader.read_bet_info("1,10", out _));
        Assert.Throws<FormatException>(() => data_loader.read_reel_rate("base,9,reel_1:1", ref bets, out _, out _));
        puzzle_heist.bonus_manager bm = null;
        Assert.Throws<FormatException>(() => data_loader.read_puzzle_heist_option("puzzle,1 2 3", ref bm));
    }

    // A hand-built wild_nightmare: one strip per reel of A K Q J B S, bet 1 (line bet 10).
    class pending : wild_nightmare
    {
        /// <summary>
        /// Each (byte, uint) pair becomes one count_per_rate, and every instance shares the Wn
        /// reels.
        /// </summary>
        public pending(List<base_reel_decision> bases, List<reel_decision> decisions, slot.care_rule_manager care, ushort probability, params (byte, uint)[] rates)
            : this(Wn.symbols(), bases, decisions, care, rates.Select(r => new count_per_rate(r.Item1, r.Item2)).ToList(), probability) { }
        pending(List<symbol> s, List<base_reel_decision> b, List<reel_decision> d, slot.care_rule_manager c, List<count_per_rate> r, ushort p)
            : base(ref s, ref Wn.reels, ref b, ref d, ref c, ref r, ref p) { }
        /// <summary>
        /// Sets the flag that marks a feature as owed, so the refusal of base spins can be checked
        /// without a scatter hit.
        /// </summary>
        public void owe() => _is_next_feature = true;
    }
    static class Wn
    {
        public static List<symbol> symbols() => S.Values.ToList();
        /// <summary>
        /// All five columns share one 12-symbol strip.
        /// </summary>
        static reel<symbol>.strip[] strips() => Enumerable.Range(0, 5).Select(c => new reel<symbol>.strip("AKQJASKAQJBK".Select(ch => S[ch]).ToList())).ToArray();
        public static List<reel<symbol>> reels = new List<reel<symbol>>
        {
            new reel<symbol>(e_reel_type._base_, e_reel_strength._reel_1_, strips(), 3),
            new reel<symbol>(e_reel_type._special_, e_reel_strength._reel_2_, strips(), 3),
            new reel<symbol>(e_reel_type._feature_, e_reel_strength._reel_3_, strips(), 3),
        };
        /// <summary>
        /// One strength with weight 1 fixes which reel the base decision picks for this bet.
        /// </summary>
        public static List<base_reel_decision> bases(uint bet, e_reel_strength s) =>
            new List<base_reel_decision> { new base_reel_decision(bet, new List<e_reel_strength> { s }, new List<uint> { 1 }) };
        /// <summary>
        /// The special and feature decisions always choose reel 2 and reel 3.
        /// </summary>
        public static List<reel_decision> decisions(uint bet) => new List<reel_decision>
        {
            new reel_decision(e_reel_type._special_, bet, new List<e_reel_strength> { e_reel_strength._reel_2_ }, new List<uint> { 1 }),
            new reel_decision(e_reel_type._feature_, bet, new List<e_reel_strength> { e_reel_strength._reel_3_ }, new List<uint> { 1 }),
        };
        /// <summary>
        /// An empty mapping leaves every bet as it is.
        /// </summary>
        public static slot.care_rule_manager none = new slot.care_rule_manager(0, new Dictionary<uint, uint>());
    }

    /// <summary>
    /// Line bet 10 times the sum of paid multiples: lines paying 5 and 2 give 70.
    /// </summary>
    static ulong coin(base_spin_result_5_row<symbol> r) => r.get_result_match_line().Aggregate(0UL, (a, x) => a + 10 * x.get_per_line().get_multiple());

    [Fact]
    public void Wild_nightmare_base_spin_is_repeatable_from_a_seed()
    {
        var m = new pending(Wn.bases(1, e_reel_strength._reel_1_), Wn.decisions(1), Wn.none, 0, (0, 100));
        var bet = new bet_info(1, 10, 500);
        var seen = new List<string>();
        // Two spins with seed 77 must give the same stops and payout, and each payout must equal
        // coin recomputed from the paid lines.
        for (int k = 0; k < 2; k++)
            Assert.True(m.spin(1, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) =>
            {
                Assert.Equal(e_reel_type._base_, r.get_reel_type());
                Assert.Equal(coin(r), r.get_return_coin());
                seen.Add(string.Join(",", r.get_stop_pos()) + "/" + r.get_return_coin());
            }, null, 77));
        Assert.Equal(seen[0], seen[1]);
    }

    [Fact]
    public void Wild_nightmare_base_spins_hand_their_results_back_to_the_pool()
    {
        // The pool holds 100: 300 spins that give their results back reuse them.
        var m = new pending(Wn.bases(1, e_reel_strength._reel_1_), Wn.decisions(1), Wn.none, 0, (0, 100));
        var bet = new bet_info(1, 10, 500);
        var seen = new HashSet<base_spin_result_5_row<symbol>>();
        for (int k = 0; k < 300; k++)
            Assert.True(m.spin(1, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) => seen.Add(r), null));
        // With results handed back, 300 spins must reuse objects, so far fewer distinct results
        // appear than spins.
        Assert.InRange(seen.Count, 1, 200);
    }

    [Fact]
    public void Wild_nightmare_special_spin_adds_wilds_around_the_middle_column()
    {
        // Base draws special; 12 extra wilds turn the whole board wild: every line pays W x5.
        var m = new pending(Wn.bases(1, e_reel_strength._special_), Wn.decisions(1), Wn.none, 0, (12, 100));
        var bet = new bet_info(1, 10, 500);
        wild_nightmare.special_spin_result got = null;
        Assert.True(m.spin(1, ref bet, e_play_type._offline_, null, (ref wild_nightmare.special_spin_result r) =>
        {
            got = r;
            Assert.Equal(e_reel_type._special_, r.get_reel_type());
            // 0x7FFF covers all 15 cells; bits 2, 7 and 12 are column 2 in each row, so all twelve
            // other cells are wild.
            Assert.Equal(0x7FFFUL & ~(4UL | 128 | 4096), r.get_wild_bit());
            Assert.Equal(50, r.get_result_match_line().Count);
            Assert.All(r.get_result_match_line(), x => Assert.Equal(5u, x.get_per_line().get_count()));
            // 50 lines x line bet 10 x W's five-of-a-kind multiple 200 gives 100000.
            Assert.Equal(50UL * 10 * 200, r.get_return_coin());
        }, 5));
        Assert.NotNull(got);

        // The care rule maps bet 1 to 2 for level 1; the special decision is the care bet's, as the base one is.
        var care = new slot.care_rule_manager(10, new Dictionary<uint, uint> { [1] = 2 });
        var bases = Wn.bases(1, e_reel_strength._reel_1_).Concat(Wn.bases(2, e_reel_strength._special_)).ToList();
        // Bet 1's own base decision picks reel 1, so special is reached only if the care rule
        // moves spin to bet 2, whose base and special decisions pick special.
        m = new pending(bases, Wn.decisions(2), care, 0, (0, 100));
        bool special = false;
        Assert.True(m.spin(1, ref bet, e_play_type._offline_, null, (ref wild_nightmare.special_spin_result r) => special = true, 5));
        Assert.True(special);
    }

    [Fact]
    public void Wild_nightmare_free_spin_batch_and_refusals()
    {
        // Probability 9999 and three rate entries; each batch call below carries seed 99.
        var m = new pending(Wn.bases(1, e_reel_strength._reel_1_), Wn.decisions(1), Wn.none, 9999, (0, 50), (2, 80), (4, 100));
        var bet = new bet_info(1, 10, 500);
        var runs = new List<string>();
        for (int k = 0; k < 2; k++)
            Assert.True(m.spin(1, ref bet, (ref List<wild_nightmare.special_spin_result> l) =>
            {
                // One batch always holds ten feature spins, and the middle column never carries an
                // added wild.
                Assert.Equal(10, l.Count);
                Assert.All(l, r =>
                {
                    Assert.Equal(e_reel_type._feature_, r.get_reel_type());
                    Assert.Equal(5, r.get_stop_pos().Length);
                    Assert.Equal(coin(r), r.get_return_coin());
                    Assert.Equal(0UL, r.get_wild_bit() & (4UL | 128 | 4096));
                });
                runs.Add(string.Join(";", l.Select(r => r.get_wild_bit() + "/" + r.get_return_coin())));
            }, 99));
        // The same seed must repeat every wild bit and payout of the batch.
        Assert.Equal(runs[0], runs[1]);

        bet_info none = null, other = new bet_info(9, 10, 500);
        wild_nightmare.feature_spin_result_list_callback batch = (ref List<wild_nightmare.special_spin_result> l) => throw new Exception();
        base_spin_result_5_rows_callback fail = (ref base_spin_result_5_row<symbol> r) => throw new Exception();
        // A null bet, or one whose id has no decision, is refused before the throwing callbacks
        // run.
        Assert.False(m.spin(1, ref none, e_play_type._offline_, fail, null));
        Assert.False(m.spin(1, ref other, e_play_type._offline_, fail, null));
        Assert.False(m.spin(1, ref none, batch));
        Assert.False(m.spin(1, ref other, batch));
        // The batch spin is refused when both trailing arguments are 0.
        Assert.False(m.spin(1, ref bet, batch, 0, 0));
        m.owe();
        // Once a feature is owed, a base spin is refused.
        Assert.False(m.spin(1, ref bet, e_play_type._offline_, fail, null));
    }

    [Fact]
    public void Puzzle_heist_base_spins_collect_pieces_and_owe_the_bonuses()
    {
        var x = new loaded(data());
        var m = x.heist();
        var bet = x.bets[0];
        string Run(puzzle_heist h, ulong seed)
        {
            string s = null;
            Assert.True(h.spin(11, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) => s = string.Join(",", r.get_stop_pos()) + "/" + r.get_return_coin(), seed));
            return s;
        }
        // Seed 5 must give the same stops and payout on two fresh machines.
        Assert.Equal(Run(m, 5), Run(x.heist(), 5));
        // prog gives step/progress/pieces; one base spin leaves step 1 with progress 1.
        Assert.StartsWith("1/1/", prog(m));
        Assert.Equal(500UL, m.get_normal_total_bet());

        // 8 pieces complete step 1: base spins wait for the puzzle spin.
        var info = new puzzle_heist.user_progress_info(1);
        // Step 1 with 8 pieces is complete, so base spins stop until the puzzle spin is taken.
        info.set(1, 4, 8, 4000, new ulong[9]);
        m.set_progress_info(ref info);
        Assert.True(m.is_next_puzzle_spin());
        Assert.False(m.spin(11, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) => { }));
        puzzle_heist.puzzle_spin_result p = null;
        Assert.True(m.puzzle_spin((ref puzzle_heist.puzzle_spin_result r) => p = r, 3));
        Assert.InRange(p.get_puzzle_no(), 1, 9);
        // The payout is the puzzle number's entry in this table times 1000.
        Assert.Equal(new ulong[] { 5, 6, 8, 10, 12, 15, 20, 25, 30 }[p.get_puzzle_no() - 1] * 1000, p.get_payout());
        // The puzzle spin moves to step 2 and clears progress and pieces; a second puzzle spin is
        // refused.
        Assert.Equal("2/0/0", prog(m));
        Assert.False(m.puzzle_spin((ref puzzle_heist.puzzle_spin_result r) => { }));

        // Nine puzzles won: the mega bonus pays their sum times the drawn multiple.
        info.set(5, 0, 0, 0, Enumerable.Repeat(100UL, 9).ToArray());
        m.set_progress_info(ref info);
        Assert.True(m.is_next_mega_bonus());
        puzzle_heist.mega_bonus_result mega = null;
        Assert.True(m.mega_bonus((ref puzzle_heist.mega_bonus_result r) => mega = r, 3));
        Assert.Contains(mega.get_multiple(), new uint[] { 2, 3, 5, 10 });
        // Nine wins of 100 sum to 900, times the drawn multiple.
        Assert.Equal(900UL * mega.get_multiple(), mega.get_payout());
        Assert.False(m.is_next_mega_bonus());
        // Paying the mega bonus clears it and returns progress to step 1.
        Assert.Equal("1/0/0", prog(m));

        // The spin limit runs out: the step starts over.
        info.set(1, 29, 0, 14500, new ulong[9]);
        m.set_progress_info(ref info);
        Assert.True(m.spin(11, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) => { }, 1));
        Assert.Equal("1/0/0", prog(m));
    }

    /// <summary>
    /// Formats progress as step/progress/pieces for compact checks.
    /// </summary>
    static string prog(puzzle_heist m)
    {
        ushort step = 0, progress = 0, pieces = 0;
        m.get_progress_info(ref step, ref progress, ref pieces);
        return step + "/" + progress + "/" + pieces;
    }

    [Fact]
    public void Puzzle_heist_scatters_owe_a_free_spin_batch_with_wild_bonus()
    {
        var x = new loaded(data());
        var m = x.heist();
        var bet = x.bets[1];
        bool scatter = false;
        // A fresh machine per seed, so only the machine whose spin hit a scatter is kept and owes
        // the feature.
        for (ulong seed = 1; !scatter; seed++)
            Assert.True((m = x.heist()).spin(11, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) => scatter = r.is_hit_scatter(), seed));
        Assert.True(m.is_next_feature());
        // While the feature is owed, a base spin is refused.
        Assert.False(m.spin(11, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) => { }));

        List<puzzle_heist.feature_result> got = null;
        // With trailing arguments 8 and 10 the batch returns ten results and clears the owed
        // feature.
        Assert.True(m.spin(11, ref bet, (ref List<puzzle_heist.feature_result> l) => got = l, 8, 10));
        Assert.False(m.is_next_feature());
        Assert.Equal(10, got.Count);
        var feature = x.reels.Single(r => r.get_reel_type() == e_reel_type._feature_);
        foreach (var r in got)
        {
            // Here each line pays 20 times its multiple.
            Assert.Equal(r.get_result_match_line().Aggregate(0UL, (a, l) => a + 20 * l.get_per_line().get_multiple()), r.get_return_coin());
            ulong[] bonus = null;
            r.get_wild_bonus(ref bonus);
            for (int c = 0; c < 5; c++)
                for (int row = 0; row < 3; row++)
                {
                    var strip = feature.GetStrip[c].GetStripList;
                    // Row row of column c is the strip entry after the stop, wrapping at the
                    // strip's end: stop 22 on a 24-long strip shows rows 22, 23, 0.
                    bool bw = strip[(r.get_stop_pos()[c] + row) % strip.Count].get_id() == 42;
                    // Wild bonus values are column-major, index c * 3 + row, and are nonzero only
                    // on cells showing symbol 42.
                    Assert.Equal(bw, bonus[c * 3 + row] > 0);
                }
            Assert.Equal(bonus.Aggregate(0UL, (a, b) => a + b), r.get_all_wild_bonus());
        }
        Assert.Contains(got, r => r.get_all_wild_bonus() > 0);
        // A batch asking for 0 spins is refused.
        Assert.False(m.spin(11, ref bet, (ref List<puzzle_heist.feature_result> l) => { }, 8, 0));
    }

    [Fact]
    public void Piggy_pot_fills_its_steps_from_bonus_symbols()
    {
        var x = new loaded(data());
        var m = new piggy_pot(ref x.symbols, ref x.reels, ref x.bases, ref x.decisions, ref x.care);
        var bet = x.bets[0];
        // Starts at step 3 and keeps spinning with rising seeds until the step changes; first
        // keeps only the stops of the seed 1 spin.
        m.set_progress_step(3, 249, 0, 0);
        string first = null;
        for (ulong seed = 1; m.get_compleate_step() == 3; seed++)
            Assert.True(m.spin(11, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) => first ??= string.Join(",", r.get_stop_pos()), seed));
        Assert.Equal(4, m.get_compleate_step());
        // Leftover symbols after completing the step must stay under 15.
        Assert.True(m.get_progress_symbol_count() < 15);

        var again = new piggy_pot(ref x.symbols, ref x.reels, ref x.bases, ref x.decisions, ref x.care);
        // A machine with default progress, spun with seed 1, must stop where the step 3 machine's
        // first spin did, so the stops depend on the seed, not on progress.
        Assert.True(again.spin(11, ref bet, e_play_type._offline_, (ref base_spin_result_5_row<symbol> r) => Assert.Equal(first, string.Join(",", r.get_stop_pos())), 1));
    }
}
