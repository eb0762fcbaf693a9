/*
 * Matches paylines against a grid of symbols held as a flat array. Each line table in match_line
 * stores a line as a ulong bit set, where bit i selects cell i of that array. Each matcher class
 * copies the front of one table. For every line it places one symbol per column (cell index modulo
 * the column count) into a reused scratch buffer, then walks right from the first column while
 * symbols share an id or are wild. It turns the length of that run into a pooled result object and
 * appends it to the caller's list. match_line_3_5 can also overwrite grid cells from results or by
 * symbol id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace slot_machine
{
    /// <summary>
    /// Holds the shared line tables and the bit mask table, plus lookups that map a line bit set
    /// back to its position in a table. The matcher classes read _mask_ and _3_3_, _3_5_, _25_3_,
    /// _25_5_ directly.
    /// </summary>
    public static class match_line
    {
        /// <summary>
        /// One line for the three-cell case: 7 sets bits 0, 1 and 2, so get_1_3_Index can only
        /// report position 0 for it.
        /// </summary>
        public static readonly ulong[] _1_3_ =
		{ 
			7
		};

        /// <summary>
        /// Lines for match_line_3_3. Bit i of an entry selects cell i of a nine-cell array, and the
        /// matcher puts that cell in column i % 3. For example, 7 selects cells 0, 1 and 2, which
        /// land in columns 0, 1 and 2.
        /// </summary>
        public static readonly ulong[] _3_3_ =
		{
			7,
			56,
			448,
			273,
			84,
		};

        /// <summary>
        /// Same five entries in the same order as _3_3_. This copy is the one read by
        /// match_line_25_3 and get_25_3_Index.
        /// </summary>
        public static readonly ulong[] _25_3_ =
        {
            7,
			56,
			448,
			273,
			84,
        };

        /// <summary>
        /// Lines for match_line_25_5 over a fifteen-cell array, with column i % 5 for bit i. The
        /// matcher copies at most as many entries as its constructor argument allows, taken from
        /// the start, so the order of entries decides which lines a smaller machine uses.
        /// </summary>
        public static readonly ulong[] _25_5_ =
        {
            992,
			31,
			31744,
			4433,
			17732,
			558,
			14880,
			24707,
			3224,
			2728,
			8866,
			465,
			17856,
			341,
			21824,
			868,
			4960,
			4123,
			27652,
			14353,
			17422,
			10788,
			4650,
			10261,
			21514,
			9362,
			18569,
			10385,
			17546,
			1612,
			12865,
			28675,
			3100,
			20770,
			2356,
			16709,
			5456,
			6200,
			16771,
			3472,
			1054,
			30721,
			16399,
			15376,
			682,
			10912,
			28737,
			1116,
			961,
			1984,
			527,
			775,
			16647,
			155,
			403,
			899,
			8835,
			93,
			837,
			1674,
			10881,
			8277,
			21576,
			16833,
			1488,
			24769,
			62,
			806,
			16678,
			713,
			16802,
			24738,
			124,
			620,
			16740,
			4371,
			248,
			28768,
			15872,
			16864,
			8773,
			30752,
			2232,
			3720,
			3968,
			5952,
			8215,
			23560,
			29698,
			2077,
			19716,
			930,
			2976,
			4464,
			29760,
			2945,
			1922,
			8432,
			16616,
			12896,
        };

        /// <summary>
        /// Holds the same entries in the same order as _25_5_. It is read by match_line_3_5 and
        /// get_3_5_Index, so the two tables can be edited independently.
        /// </summary>
        public static readonly ulong[] _3_5_ =
        {
            992,
			31,
			31744,
			4433,
			17732,
			558,
			14880,
			24707,
			3224,
			2728,
			8866,
			465,
			17856,
			341,
			21824,
			868,
			4960,
			4123,
			27652,
			14353,
			17422,
			10788,
			4650,
			10261,
			21514,
			9362,
			18569,
			10385,
			17546,
			1612,
			12865,
			28675,
			3100,
			20770,
			2356,
			16709,
			5456,
			6200,
			16771,
			3472,
			1054,
			30721,
			16399,
			15376,
			682,
			10912,
			28737,
			1116,
			961,
			1984,
			527,
			775,
			16647,
			155,
			403,
			899,
			8835,
			93,
			837,
			1674,
			10881,
			8277,
			21576,
			16833,
			1488,
			24769,
			62,
			806,
			16678,
			713,
			16802,
			24738,
			124,
			620,
			16740,
			4371,
			248,
			28768,
			15872,
			16864,
			8773,
			30752,
			2232,
			3720,
			3968,
			5952,
			8215,
			23560,
			29698,
			2077,
			19716,
			930,
			2976,
			4464,
			29760,
			2945,
			1922,
			8432,
			16616,
			12896,
        };

        /// <summary>
        /// Line bit sets for get_4_5_Index. Several values exceed 2^15, so they reach cells beyond
        /// the fifteen a match_line_3_5 grid scans.
        /// </summary>
        public static readonly ulong[] _4_5_ =
        {
            31,
			131099,
			992,
			930,
			12896,
			31744,
			95232,
			19840,
			1015808,
			884740,
			155,
			131409,
			4960,
			10788,
			620,
			27776,
			148800,
			412672,
			888832,
			567300,
			465,
			10261,
			868,
			4650,
			6944,
			158720,
			345216,
			25792,
			571392,
			688448,
			4433,
			10385,
			14880,
			141856,
			806,
			17856,
			17732,
			222208,
			567424,
			561472,
			341,
			14353,
			558,
			131936,
			2728,
			476160,
			27652,
			283712,
			698368,
			557504,
			279,
			141329,
			10912,
			459296,
			8866,
			21824,
			17422,
			87296,
			761856,
			557380,
			93,
			327701,
			682,
			332320,
			133672,
			349184,
			17546,
			279620,
			952320,
			688138,
			403,
			327825,
			8928,
			328352,
			133920,
			23808,
			21514,
			25668,
			634880,
			561162,
			217,
			331793,
			744,
			328228,
			197160,
			285696,
			148490,
			279558,
			825344,
			557194,
			4123,
			458769,
			2976,
			131626,
			197408,
			29760,
			345092,
			25606,
			884864,
			557070,
        };

        /// <summary>
        /// Line bit sets for get_5_5_Index. Each lookup returns the first position whose value
        /// matches exactly.
        /// </summary>
        public static readonly ulong[] _5_5_ =
        {
            992,
			4195168,
			31744,
			29760,
			412672,
			1015808,
			3047424,
			634880,
			32505856,
			28311680,
			4960,
			4205088,
			158720,
			345216,
			19840,
			888832,
			4761600,
			13205504,
			28442624,
			18153600,
			14880,
			328352,
			27776,
			148800,
			222208,
			5079040,
			11046912,
			825344,
			18284544,
			22030336,
			141856,
			332320,
			476160,
			4539392,
			25792,
			571392,
			567424,
			7110656,
			18157568,
			17967104,
			10912,
			459296,
			17856,
			4221952,
			87296,
			15237120,
			884864,
			9078784,
			22347776,
			17840128,
			31,
			465,
			341,
			558,
			682,
			155,
			4433,
			868,
			17732,
			10261,
        };



        /// <summary>
        /// Line bit sets for get_6_5_Index. Values such as 1040187392 need more than 30 bits, which
        /// is why every table uses ulong.
        /// </summary>
        public static readonly ulong[] _6_5_ =
        {
            31744,
            134245376,
            1015808,
            952320,
            13205504,
            32505856,
            97517568,
            20316160,
            1040187392,
            905973760,
            158720,
            134562816,
            5079040,
            11046912,
            634880,
            28442624,
            152371200,
            422576128,
            910163968,
            580915200,
            476160,
            10507264,
            888832,
            4761600,
            7110656,
            162529280,
            353501184,
            26411008,
            585105408,
            704970752,
            4539392,
            10634240,
            15237120,
            145260544,
            825344,
            18284544,
            18157568,
            227540992,
            581042176,
            574947328,
            349184,
            14697472,
            571392,
            135102464,
            2793472,
            487587840,
            28315648,
            290521088,
            715128832,
            570884096,
            992,
            14880,
            10912,
            17856,
            21824,
            4960,
            141856,
            27776,
            567424,
            328352,
            31,
            465,
            341,
            558,
            682,
            155,
            4433,
            868,
            17732,
            10261,
        };
        
        /// <summary>
        /// Line bit sets for get_7_5_Index. Some values repeat, for example 20316160 at positions 7
        /// and 14 and 31744 at positions 0 and 50. A lookup returns only the first of these.
        /// </summary>
        public static readonly ulong[] _7_5_ =
        {
			31744,
			134245376,
			1015808,
			952320,
			13205504,
			32505856,
			97517568,
			20316160,
			1040187392,
			905973760,
			158720,
			134562816,
			5079040,
			11046912,
			20316160,
			910163968,
			4875878400,
			13522436096,
			29125246976,
			18589286400,
			15237120,
			336232448,
			28442624,
			152371200,
			227540992,
			5200936960,
			11312037888,
			845152256,
			18723373056,
			22559064064,
			145260544,
			340295680,
			487587840,
			4648337408,
			26411008,
			585105408,
			581042176,
			7281311744,
			18593349632,
			18398314496,
			11173888,
			470319104,
			18284544,
			4323278848,
			89391104,
			15602810880,
			906100736,
			9296674816,
			22884122624,
			18268291072,
			31744,
			476160,
			349184,
			571392,
			698368,
			158720,
			4539392,
			888832,
			18157568,
			10507264,
			992,
			14880,
			10912,
			17856,
			21824,
			4960,
			141856,
			27776,
			567424,
			328352,
			31,
			465,
			341,
			155,
			4433,
			10261,
			558,
			682,
			868,
			17732,
        };

        /// <summary>
        /// Line bit sets for get_8_5_Index. Values such as 932007903232 exceed the uint range.
        /// Repeats occur here too, for example 650117120 at positions 7 and 14.
        /// </summary>
        public static readonly ulong[] _8_5_ =
        {
            1015808,
			4295852032,
			32505856,
			30474240,
			422576128,
			1040187392,
			3120562176,
			650117120,
			33285996544,
			28991160320,
			5079040,
			4306010112,
			162529280,
			353501184,
			650117120,
			29125246976,
			156028108800,
			432717955072,
			932007903232,
			594857164800,
			487587840,
			10759438336,
			910163968,
			4875878400,
			7281311744,
			166429982720,
			361985212416,
			27044872192,
			599147937792,
			721890050048,
			4648337408,
			10889461760,
			15602810880,
			148746797056,
			845152256,
			18723373056,
			18593349632,
			233001975808,
			594987188224,
			588746063872,
			357564416,
			15050211328,
			585105408,
			138344923136,
			2860515328,
			499289948160,
			28995223552,
			297493594112,
			732291923968,
			584585314304,
			1015808,
			15237120,
			11173888,
			18284544,
			22347776,
			5079040,
			145260544,
			28442624,
			581042176,
			336232448,
			31744,
			476160,
			349184,
			571392,
			698368,
			158720,
			4539392,
			888832,
			18157568,
			10507264,
			992,
			14880,
			10912,
			4960,
			141856,
			328352,
			17856,
			21824,
			27776,
			567424,
			31,
			465,
			341,
			558,
			682,
			155,
			4433,
			868,
			17732,
			10261,

        };

        /// <summary>
        /// Entry i equals 1UL &lt;&lt; i, for i from 0 to 63. The matchers test and set single cell
        /// or column bits with it instead of shifting. An index of 64 or more throws.
        /// </summary>
        public static readonly ulong[] _mask_ =
		{
			0x0000000000000001,
			0x0000000000000002,
			0x0000000000000004,
			0x0000000000000008,
			0x0000000000000010,
			0x0000000000000020,
			0x0000000000000040,
			0x0000000000000080,
			0x0000000000000100,
			0x0000000000000200,
			0x0000000000000400,
			0x0000000000000800,
			0x0000000000001000,
			0x0000000000002000,
			0x0000000000004000,
			0x0000000000008000,
			0x0000000000010000,
			0x0000000000020000,
			0x0000000000040000,
			0x0000000000080000,
			0x0000000000100000,
			0x0000000000200000,
			0x0000000000400000,
			0x0000000000800000,
			0x0000000001000000,
			0x0000000002000000,
			0x0000000004000000,
			0x0000000008000000,
			0x0000000010000000,
			0x0000000020000000,
			0x0000000040000000,
			0x0000000080000000,
			0x0000000100000000,
			0x0000000200000000,
			0x0000000400000000,
			0x0000000800000000,
			0x0000001000000000,
			0x0000002000000000,
			0x0000004000000000,
			0x0000008000000000,
			0x0000010000000000,
			0x0000020000000000,
			0x0000040000000000,
			0x0000080000000000,
			0x0000100000000000,
			0x0000200000000000,
			0x0000400000000000,
			0x0000800000000000,
			0x0001000000000000,
			0x0002000000000000,
			0x0004000000000000,
			0x0008000000000000,
			0x0010000000000000,
			0x0020000000000000,
			0x0040000000000000,
			0x0080000000000000,
			0x0100000000000000,
			0x0200000000000000,
			0x0400000000000000,
			0x0800000000000000,
			0x1000000000000000,
			0x2000000000000000,
			0x4000000000000000,
			0x8000000000000000
		};

        /// <summary>
        /// Bit-set table of the same ulong kind as the line tables. Nothing in this file reads it.
        /// </summary>
        public static readonly ulong[] _blasting_3_5_ =
		{
			99,
			231,
			462,
			924,
			792,
			3171,
			7399,
			14798,
			29596,
			25368,
			3168,
			7392,
			14784,
			29568,
			25344
		};

        public static readonly ulong[] _blasting_4_5_ =
		{
			99,
			231,
			462,
			924,
			792,
			3171,
			7399,
			14798,
			29596,
			25368,
			101472,
			236768,
			473536,
			947072,
			811776,
			101376,
			236544,
			473088,
			946176,
			811008,
		};

        public static readonly ulong[] _blasting_5_5_ =
		{
			99,
			231,
			462,
			924,
			792,
			3171,
			7399,
			14798,
			29596,
			25368,
			101472,
			236768,
			473536,
			947072,
			811776,
			3247104,
			7576576,
			15153152,
			30306304,
			25976832,
			3244032,
			7569408,
			15138816,
			30277632,
			25952256,
		};

        public static readonly ulong[] _blasting_6_5_ =
		{
			99,
			231,
			462,
			924,
			792,
			3171,
			7399,
			14798,
			29596,
			25368,
			101472,
			236768,
			473536,
			947072,
			811776,
			3247104,
			7576576,
			15153152,
			30306304,
			25976832,
			103907328,
			242450432,
			484900864,
			969801728,
			831258624,
			103809024,
			242221056,
	    	484442112,
			968884224,
			830472192,
		};

        public static readonly ulong[] _blasting_7_5_ =
		{
			99,
			231,
			462,
			924,
			792,
			3171,
			7399,
			14798,
			29596,
			25368,
			101472,
			236768,
			473536,
			947072,
			811776,
			3247104,
			7576576,
			15153152,
			30306304,
			25976832,
			103907328,
			242450432,
			484900864,
			969801728,
			831258624,
			3325034496,
			7758413824,
			15516827648,
			31033655296,
			26600275968,
			3321888768,
			7751073792,
			15502147584,
			31004295168,
			26575110144,
		};


		public static readonly ulong[] _blasting_8_5_ =
		{
			99,
			231,
			462,
			924,
			792,
			3171,
			7399,
			14798,
			29596,
			25368,
			101472,
			236768,
			473536,
			947072,
			811776,
			3247104,
			7576576,
			15153152,
			30306304,
			25976832,
			103907328,
			242450432,
			484900864,
			969801728,
			831258624,
			3325034496,
			7758413824,
			15516827648,
			31033655296,
			26600275968,
			106401103872,
			248269242368,
			496538484736,
			993076969472,
			851208830976,
			106300440576,
			248034361344,
			496068722688,
			992137445376,
			850403524608,
		};

        /// <summary>
        /// Scans _1_3_ linearly and returns the first position equal to l_num_. A value that is not
        /// in the table also yields 0, so 0 alone does not show that a match was found.
        /// </summary>
        public static int get_1_3_Index( ulong l_num_ )
        {
            int i = 0;
            for ( int i_cnt = 0 ; i_cnt < slot_machine.match_line._1_3_.Length ; i_cnt++ )
            {
                if ( l_num_ == slot_machine.match_line._1_3_[ i_cnt ] )
                {
                    i = i_cnt;
                    break;
                }
            }

            // Stays 0 when no entry matched.
            return i;
        }

        /// <summary>
        /// Linear search of _3_3_. It returns the first matching position, or 0 when nothing
        /// matches, for example 273 → 3 and 99 → 0.
        /// </summary>
        public static int get_3_3_Index(ulong l_num_)
        {
            int i = 0;
            for (int i_cnt = 0; i_cnt < slot_machine.match_line._3_3_.Length; i_cnt++)
            {
                if (l_num_ == slot_machine.match_line._3_3_[i_cnt])
                {
                    i = i_cnt;
                    break;
                }
            }

            return i;
        }

        /// <summary>
        /// Linear search of _3_5_ for an exact value. Returns the first hit, or 0 when there is no
        /// hit.
        /// </summary>
        public static int get_3_5_Index( ulong num_ )
        {
            int index_ = 0;
            for ( int cnt_ = 0 ; cnt_ < slot_machine.match_line._3_5_.Length ; cnt_++ )
            {
                if ( num_ == slot_machine.match_line._3_5_[ cnt_ ] )
                {
                    index_ = cnt_;
                    break;
                }
            }

            return index_;
        }

        /// <summary>
        /// Linear search of _4_5_. The first match wins, and a miss returns 0, the same as a hit at
        /// position 0.
        /// </summary>
        public static int get_4_5_Index( ulong num_ )
        {
            int index_ = 0;
            for ( int cnt_ = 0 ; cnt_ < slot_machine.match_line._4_5_.Length ; cnt_++ )
            {
                if ( num_ == slot_machine.match_line._4_5_[ cnt_ ] )
                {
                    index_ = cnt_;
                    break;
                }
            }

            return index_;
        }

        /// <summary>
        /// Linear search of _5_5_, returning the first equal position or 0 on a miss.
        /// </summary>
        public static int get_5_5_Index( ulong num_ )
        {
            int index_ = 0;
            for ( int cnt_ = 0 ; cnt_ < slot_machine.match_line._5_5_.Length ; cnt_++ )
            {
                if ( num_ == slot_machine.match_line._5_5_[ cnt_ ] )
                {
                    index_ = cnt_;
                    break;
                }
            }

            return index_;
        }

        /// <summary>
        /// Linear search of _6_5_, returning the first equal position or 0 on a miss.
        /// </summary>
        public static int get_6_5_Index( ulong num_ )
        {
            int index_ = 0;
            for ( int cnt_ = 0 ; cnt_ < slot_machine.match_line._6_5_.Length ; cnt_++ )
            {
                if ( num_ == slot_machine.match_line._6_5_[ cnt_ ] )
                {
                    index_ = cnt_;
                    break;
                }
            }

            return index_;
        }

        /// <summary>
        /// Linear search of _7_5_. For a repeated value it returns the earlier position: 20316160 →
        /// 7, never 14.
        /// </summary>
        public static int get_7_5_Index( ulong num_ )
        {
            int index_ = 0;
            for ( int cnt_ = 0 ; cnt_ < slot_machine.match_line._7_5_.Length ; cnt_++ )
            {
                if ( num_ == slot_machine.match_line._7_5_[ cnt_ ] )
                {
                    index_ = cnt_;
                    break;
                }
            }

            return index_;
        }

        /// <summary>
        /// Linear search of _8_5_. A repeated value gives its earlier position, for example
        /// 650117120 → 7. A miss gives 0.
        /// </summary>
        public static int get_8_5_Index(ulong num_)
        {
            int index_ = 0;
            for (int cnt_ = 0; cnt_ < slot_machine.match_line._8_5_.Length; cnt_++)
            {
                if (num_ == slot_machine.match_line._8_5_[cnt_])
                {
                    index_ = cnt_;
                    break;
                }
            }

            return index_;
        }

        /// <summary>
        /// Linear search of _25_3_. Because it holds the same entries as _3_3_, the results equal
        /// those of get_3_3_Index.
        /// </summary>
        public static int get_25_3_Index( ulong num_ )
        {
            int index_ = 0;
            for ( int cnt_ = 0 ; cnt_ < slot_machine.match_line._25_3_.Length ; cnt_++ )
            {
                if ( num_ == slot_machine.match_line._25_3_[ cnt_ ] )
                {
                    index_ = cnt_;
                    break;
                }
            }

            return index_;
        }
    }

    /// <summary>
    /// Checks a single three-symbol row with no line table. The only member with behaviour is the
    /// static match method.
    /// </summary>
    public class match_line_1_3
    {
        public match_line_1_3( )
        {

        }
        /// <summary>
        /// True only when all three symbols are equal under symbol.Equals. It tests 0 against 1 and
        /// 1 against 2, so for a non-transitive Equals, 0 and 2 are never compared directly.
        /// </summary>
        public static bool match( slot_machine.symbol[] s_ )
        {
            // Any length other than 3 is logged with the caller's file and line, and the method
            // reports no match.
            if ( s_.Length != 3 )
            {
                StackFrame frame_ = new StackFrame( true );
                slot_machine.log_tool.log( "{0} ( {1}:{2} )" , s_.Length , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            if ( s_[ 0 ].Equals( s_[ 1 ] ) == false )
            {
                return false;
            }
            else
            {
                if ( s_[ 1 ].Equals( s_[ 2 ] ) )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

    }

    /// <summary>
    /// Pays lines on a nine-cell, three-column grid using lines from _3_3_. Each line pays only
    /// when two or three symbols in a row from the first column match.
    /// </summary>
    public class match_line_3_3
    {
        /// <summary>
        /// Line bit sets chosen in the constructor; match walks them in this order.
        /// </summary>
        protected readonly List< ulong > _line_l = new List< ulong >( );

        /// <summary>
        /// Scratch buffer with one symbol per column, refilled for every line. Calls to match on
        /// the same instance share it.
        /// </summary>
        slot_machine.symbol[] _match = new slot_machine.symbol[ 3 ];

	    /// <summary>
	    /// Takes the first use_line_size entries of _3_3_. The count is reduced to the table length
	    /// when it is larger, so the default 5 keeps all five lines, and 0 leaves no lines, so
	    /// match adds nothing.
	    /// </summary>
	    public match_line_3_3( uint use_line_size = 5 )
	    {
            if ( use_line_size > slot_machine.match_line._3_3_.Length )
            {
                use_line_size = ( uint ) slot_machine.match_line._3_3_.Length;
            }
           
            for ( int line_cnt_ = 0 ; line_cnt_ < use_line_size ; line_cnt_++ )
            {
                _line_l.Add( slot_machine.match_line._3_3_[ line_cnt_ ] );
            }


            Array.Clear( _match, 0, _match.Length );
	    }

	    /// <summary>
	    /// Number of lines kept after clamping, not the value passed to the constructor.
	    /// </summary>
	    public UInt32 get_use_line_size( )
	    {
		    return ( UInt32 ) _line_l.Count;
	    }

        /// <summary>
        /// Appends one result to o_l_ for each paying line and returns true. It returns false on
        /// bad input or when the pool yields no object. Results from earlier lines stay in o_l_ in
        /// that case, and existing entries of o_l_ are never removed.
        /// </summary>
        public bool match( slot_machine.symbol[] s_ , ref List< slot_machine.result< slot_machine.symbol > > o_l_ )
        {
            if ( s_ == null || o_l_ == null )
            {
                StackFrame frame_ = new StackFrame( true );
                slot_machine.log_tool.log( "( {0}:{1} )" , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            // The grid must be exactly nine cells, because the cell loop and the column math
            // assume 3 × 3.
            if ( s_.Length != 9 )
            {
                StackFrame frame_ = new StackFrame( true );
                slot_machine.log_tool.log( "{0} ( {1}:{2} )" , s_.Length , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            UInt64 match_line_ = 0;
            foreach ( UInt64 l_num in _line_l )
            {
                match_line_ = 0;
                // Cleared so a column from the previous line cannot leak into this one.
                Array.Clear( _match , 0 , _match.Length );
                for ( int cnt_ = 0 ; cnt_ < 9 ; cnt_++ )
                {
                    if ( slot_machine.match_line._mask_[ cnt_ ] != ( l_num & slot_machine.match_line._mask_[ cnt_ ] ) )
                    {
                        continue;
                    }
                    // Column is the cell index modulo 3. If a line set two bits in one column, the
                    // later cell would win.
                    _match[ cnt_ % 3 ] = s_[ cnt_ ];
                }

                // The first column's symbol starts the run and, once any leading wilds are passed,
                // becomes the symbol the line pays for.
                slot_machine.symbol s_min_ = _match[ 0 ];

                if ( s_min_.is_scatter( ) )//scatter은 제외
                {
                    continue;
                }

                if ( s_min_.is_bonus( ) && s_min_.is_wild( ) == false )//보너스는 제외(all wild상태이면 제외하지 않음)
                {
                    continue;
                }

                // Bit 0 stands for the first column. Later columns are added only while the run
                // continues, so the result is always 1, 3 or 7 here.
                match_line_ = slot_machine.match_line._mask_[ 0 ];
                for ( int j = 1 ; j < _match.Length ; j++ )
                {
                    // A leading wild takes on the next column's symbol, provided that symbol has a
                    // non-empty per_line list whose first count is not zero. Otherwise the run
                    // stops at the wild.
                    if ( s_min_.is_wild( ) )
                    {
                        if ( _match[ j ].get_per_line( ).Count == 0 || _match[ j ].get_per_line( )[ 0 ].get_count( ) == 0 )
                        {
                            break;
                        }
                        s_min_ = _match[ j ];
                    }

                    // A column continues the run if it has the run symbol's id or is itself wild.
                    // The first other symbol ends the run.
                    if ( s_min_.get_id( ) != _match[ j ].get_id( ) && _match[ j ].is_wild( ) == false )
                    {
                        break;
                    }

                    match_line_ |= slot_machine.match_line._mask_[ j ];
                }

                slot_machine.per_line per_line_ = null;
                // Turns the run bits into a length: 3 is two columns, 7 is three. A lone first
                // column (1) falls to default and pays nothing. For example, [wild, A, A] gives 7
                // and looks up a count of 3 for A.
                switch ( match_line_ )
                {
                    case 3:
                        // When the paying symbol has no per_line entry for this length, the line
                        // is dropped. per_line_ receives the entry by ref for the result.
                        if ( s_min_.is_in_per_line_count( 2 , ref per_line_ ) == false )
                        {
                            continue;
                        }
                        break;
                    case 7:
                        if ( s_min_.is_in_per_line_count( 3 , ref per_line_ ) == false )
                        {
                            continue;
                        }
                        break;
                    default:
                        continue;
                }

                result< symbol > result_ = null;
                // Results come from result_pool rather than new, so each one handed to o_l_ comes
                // from the pool.
                result_pool< symbol >.bring_object( ref result_ );

                if ( result_ == null )
                {
                    StackFrame frame_ = new StackFrame( true );
                    slot_machine.log_tool.log( "( {0}:{1} )" , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                    return false;
                }

                // init is called before the setters on every pooled object.
                result_.init( );

                result_.set_symbol( ref s_min_ );
                // The line's bit set is stored as its identifier; the get_*_Index helpers can map
                // it back to a table position.
                result_.set_line_no( l_num );
                result_.set_per_line( ref per_line_ );
                o_l_.Add( result_ );
            }

            return true;
        }
    }

    /// <summary>
    /// Pays lines on a fifteen-cell, five-column grid from _3_5_. Unlike the other matchers, it
    /// also counts wilds, keeps the matched symbols, and can overwrite grid cells.
    /// </summary>
    public class match_line_3_5
    {
        protected readonly List< ulong > _line_l = new List< ulong >( );
        slot_machine.symbol[] _match = new slot_machine.symbol[ 5 ];

	    /// <summary>
	    /// Keeps the first use_line_size lines of _3_5_, reduced to the table length when larger.
	    /// </summary>
	    public match_line_3_5( uint use_line_size = 100 )
	    {
            if ( use_line_size > slot_machine.match_line._3_5_.Length )
            {
                use_line_size = ( uint ) slot_machine.match_line._3_5_.Length;
            }
           
            for ( int line_cnt_ = 0 ; line_cnt_ < use_line_size ; line_cnt_++ )
            {
                _line_l.Add( slot_machine.match_line._3_5_[ line_cnt_ ] );
            }

            Array.Clear( _match , 0 , _match.Length );
	    }

	    public UInt32 get_use_line_size( )
	    {
		    return ( UInt32 ) _line_l.Count;
	    }


        /// <summary>
        /// Same flow as match_line_3_3.match over 15 cells and 5 columns. Runs of two to five
        /// columns can pay, and each result also records its wild count and the matched symbols.
        /// </summary>
        public bool match( slot_machine.symbol[] s_ , ref List< slot_machine.result< slot_machine.symbol > > o_l_ )
        {
            if ( s_ == null || o_l_ == null )
            {
                StackFrame frame_ = new StackFrame( true );
                log_tool.log( "( {0}:{1} )" , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            // Exactly 15 cells are required, since cells map to columns by cnt_ % 5.
            if ( s_.Length != 15 )
            {
                StackFrame frame_ = new StackFrame( true );
                log_tool.log( "{0} ( {1}:{2} )" , s_.Length , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            UInt64 match_line_ = 0;
            byte wild_count_ = 0;

            foreach ( UInt64 l_num in _line_l )
            {
                match_line_ = 0;
                Array.Clear( _match , 0 , _match.Length );
                for ( int cnt_ = 0 ; cnt_ < 15 ; cnt_++ )
                {
                    if ( slot_machine.match_line._mask_[ cnt_ ] != ( l_num & slot_machine.match_line._mask_[ cnt_ ] ) )
                    {
                        continue;
                    }
                    _match[ cnt_ % 5 ] = s_[ cnt_ ];
                }

                // Reset per line. It counts the leading symbol if wild, plus each later column
                // accepted into the run while itself wild.
                wild_count_ = 0;
                slot_machine.symbol s_min_ = _match[ 0 ];

                if ( s_min_.is_scatter( ) )
                {
                    continue;
                }

                if ( s_min_.is_bonus( ) && s_min_.is_wild( ) == false )
                {
                    continue;
                }

                if ( s_min_.is_wild( ) )
                {
                    wild_count_++;
                }

                match_line_ = slot_machine.match_line._mask_[ 0 ];
                // Same run rule as the three-column matcher, extended to five columns. match_line_
                // becomes 1, 3, 7, 15 or 31, always contiguous from bit 0.
                for ( int j = 1 ; j < _match.Length ; j++ )
                {
                    if ( s_min_.is_wild( ) )
                    {
                        if ( _match[ j ].get_per_line( ).Count == 0 || _match[ j ].get_per_line( )[ 0 ].get_count( ) == 0 )
                        {
                            break;
                        }
                        s_min_ = _match[ j ];
                    }

                    if ( (s_min_.get_id( ) != _match[ j ].get_id( ) ) && (_match[ j ].is_wild( ) == false) )
                    {
                        break;
                    }

                    // Only wilds inside the accepted run are counted, because a break skips this
                    // step.
                    if ( _match[ j ].is_wild( ) )
                    {
                        wild_count_++;
                    }
                    match_line_ |= slot_machine.match_line._mask_[ j ];
                }

                slot_machine.per_line per_line_ = null;
                UInt32 size_of_symbols_ = 0;
                // 3, 7, 15 and 31 mean runs of 2, 3, 4 and 5 columns. A run of 1 is skipped. For
                // example, [A, wild, A, B, A] gives 7 and size 3.
                switch ( match_line_ )
                {
                    case 3:
                        size_of_symbols_ = 2;
                        break;
                    case 7:
                        size_of_symbols_ = 3;
                        break;
                    case 15:
                        size_of_symbols_ = 4;
                        break;
                    case 31:
                        size_of_symbols_ = 5;
                        break;
                    default:
                        continue;
                }

                // A length is paid only when the final run symbol has a per_line entry for that
                // count. Otherwise the line adds nothing.
                if ( 0 < size_of_symbols_ && s_min_.is_in_per_line_count( size_of_symbols_ , ref per_line_ ) )
                {
                    result< symbol > result_ = null;

                    result_pool< symbol >.bring_object( ref result_ );
                    if ( result_ == null )
                    {
                        StackFrame frame_ = new StackFrame( true );
                        log_tool.log( "( {0}:{1} )" , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                        return false;
                    }

                    result_.init( );

                    result_.set_symbol( ref s_min_ );
                    result_.set_line_no( l_num );
                    result_.set_per_line( ref per_line_ );
                    result_.set_wild_count( wild_count_ );

                    // A new list each time, holding the run's symbols as they appear on the grid,
                    // wilds included, columns 0 to size-1.
                    List< slot_machine.symbol > symbols_ = new List< slot_machine.symbol >( );
                    for ( int cnt_ = 0 ; cnt_ < size_of_symbols_ ; cnt_++ )
                    {
                        symbols_.Add( _match[ cnt_ ] );
                    }

                    result_.set_symbol_buf( ref symbols_ );

                    o_l_.Add( result_ );
                }
            }
            return true;
        }

        /// <summary>
        /// Overwrites the grid cells covered by each result with a new symbol, choosing cells from
        /// the line bit set and the result's per_line count. It returns false, with no change, when
        /// the grid is not 15 cells.
        /// </summary>
        public bool erase( ref List< result< symbol > > result_l_ , ref symbol[] reel_arr_ )
        {
            if ( reel_arr_.Length != 15 )
            {
                return false;
            }

            foreach ( result< symbol > result_ in result_l_ )
            {
                UInt64 mask_ = 0;
                // The count comes from the result's per_line entry. Counts other than 3, 4 and 5
                // leave the grid untouched for that result.
                switch ( result_.get_per_line( ).get_count( ) )
                {
                    case 3:
                        mask_ = ( result_.get_line_no( ) ^ 25368 ) & result_.get_line_no( );
                        break;
                    case 4:
                        mask_ = ( result_.get_line_no( ) ^ 16912 ) & result_.get_line_no( );
                        break;
                    case 5:
                        // A five-count result replaces every cell on its line.
                        mask_ = result_.get_line_no( );
                        break;
                    default:
                        continue;
                }

                for ( int cnt_ = 0 ; cnt_ < 15 ; cnt_++ )
                {
                    if ( ( match_line._mask_[ cnt_ ] & mask_ ) == 0 )
                        continue;

                    // Each covered cell gets its own new symbol instance; an overlap between
                    // results simply replaces it again.
                    reel_arr_[ cnt_ ] = new symbol( 0 , false , false , false , null , 1 );
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces every cell whose id equals symbol_'s id with a new symbol. It works for any
        /// array length and checks ids only.
        /// </summary>
        public void erase( symbol symbol_, ref symbol[] reel_arr_ )
        {
            for ( int cnt_ = 0 ; cnt_ < reel_arr_.Length ; cnt_++ )
            {
                if ( symbol_.get_id( ) != reel_arr_[ cnt_ ].get_id( ) )
                {
                    continue;
                }

                reel_arr_[ cnt_ ] = new symbol( 0 , false , false , false , null , 1 );
            }
        }
    }

    /// <summary>
    /// Runs the 3x3 patterns like match_line_3_3; the switch also maps 15 and 31.
    /// </summary>
    public class match_line_25_3
    {
        /// <summary>
        /// Line bit sets copied from _25_3_, up to the constructor's count.
        /// </summary>
        protected readonly List< ulong > _line_l = new List< ulong >( );
        symbol[] _match = new slot_machine.symbol[ 3 ];

	    /// <summary>
	    /// Keeps the first use_line_size lines of _25_3_, reduced to the table length when larger.
	    /// </summary>
	    public match_line_25_3( uint use_line_size = 5 )
	    {
            if ( use_line_size > slot_machine.match_line._25_3_.Length )
            {
                use_line_size = ( uint ) slot_machine.match_line._25_3_.Length;
            }
           
            for ( int line_cnt_ = 0 ; line_cnt_ < use_line_size ; line_cnt_++ )
            {
                _line_l.Add( slot_machine.match_line._25_3_[ line_cnt_ ] );
            }

            Array.Clear( _match , 0 , _match.Length );
	    }

	    public uint get_use_line_size( )
	    {
		    return ( UInt32 ) _line_l.Count;
	    }


        /// <summary>
        /// Same flow as match_line_3_3.match over a nine-cell grid, but each result also gets a
        /// list of the matched symbols.
        /// </summary>
        public bool match( slot_machine.symbol[] s_ , ref List< slot_machine.result< slot_machine.symbol > > o_l_ )
        {
            if ( s_ == null || o_l_ == null )
            {
                StackFrame frame_ = new StackFrame( true );
                slot_machine.log_tool.log( "( {0}:{1} )" , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            if ( s_.Length != 9 )
            {
                StackFrame frame_= new StackFrame( true );
                slot_machine.log_tool.log( "{0} ( {1}:{2} )" , s_.Length , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            UInt64 match_line_ = 0;

            foreach ( UInt64 l_num in _line_l )
            {
                match_line_ = 0;

                Array.Clear( _match , 0 , _match.Length );
                // Cell cnt_ goes to column cnt_ % 3, using only the bits set in the line.
                for ( int cnt_ = 0 ; cnt_ < 9 ; cnt_++ )
                {
                    if ( slot_machine.match_line._mask_[ cnt_ ] != ( l_num & slot_machine.match_line._mask_[ cnt_ ] ) )
                    {
                        continue;
                    }
                    _match[ cnt_ % 3 ] = s_[ cnt_ ];
                }

                slot_machine.symbol s_min_ = _match[ 0 ];

                if ( s_min_.is_scatter( ) )//scatter은 제외
                {
                    continue;
                }

                if ( s_min_.is_bonus( ) && s_min_.is_wild( ) == false )//보너스는 제외(all wild상태이면 제외하지 않음)
                {
                    continue;
                }

                match_line_ = slot_machine.match_line._mask_[ 0 ];
                // Only columns 1 and 2 are visited, so match_line_ ends as 1, 3 or 7.
                for ( int j = 1 ; j < _match.Length ; j++ )
                {
                    if ( s_min_.is_wild( ) )
                    {
                        if ( _match[ j ].get_per_line( ).Count == 0 || _match[ j ].get_per_line( )[ 0 ].get_count( ) == 0 )
                        {
                            break;
                        }
                        s_min_ = _match[ j ];
                    }

                    if ( s_min_.get_id( ) != _match[ j ].get_id( ) && _match[ j ].is_wild( ) == false )
                    {
                        break;
                    }

                    match_line_ |= slot_machine.match_line._mask_[ j ];
                }

                slot_machine.per_line per_line_ = null;
                UInt32 size_of_symbols_ = 0;
                switch ( match_line_ )
                {
                    case 3:
                        size_of_symbols_ = 2;
                        break;
                    case 7:
                        size_of_symbols_ = 3;
                        break;
                    case 15:
                        size_of_symbols_ = 4;
                        break;
                    case 31:
                        size_of_symbols_ = 5;
                        break;
                    default:
                        continue;
                }

                // Pays only when the run symbol has a per_line entry for the run length.
                if ( ( 0 < size_of_symbols_ ) && ( s_min_.is_in_per_line_count( size_of_symbols_ , ref per_line_ ) ) )
                {
                    slot_machine.result< slot_machine.symbol > result_ = null;
                    slot_machine.result_pool< slot_machine.symbol >.bring_object( ref result_ );

                    if ( result_ == null )
                    {
                        StackFrame frame_ = new StackFrame( true );
                        slot_machine.log_tool.log( "( {0}:{1} )" , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                        return false;
                    }

                    result_.init( );

                    result_.set_symbol( ref s_min_ );
                    result_.set_line_no( l_num );
                    result_.set_per_line( ref per_line_ );

                    // Holds columns 0 to size-1 as they stand on the grid, leading wilds included.
                    List< symbol > r_symbol_buf_ = new List< symbol >( );
                    for ( int cnt_ = 0 ; cnt_ < size_of_symbols_ ; cnt_++ )
                    {
                        r_symbol_buf_.Add( _match[ cnt_ ] );
                    }

                    result_.set_symbol_buf( ref r_symbol_buf_ );

                    o_l_.Add( result_ );
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Pays lines on a fifteen-cell, five-column grid from _25_5_. Results carry no wild count or
    /// symbol list.
    /// </summary>
    public class match_line_25_5
    {
        protected readonly List< ulong > _line_l = new List< ulong >( );
        slot_machine.symbol[] _match = new slot_machine.symbol[ 5 ];

	    /// <summary>
	    /// Keeps the first use_line_size lines of _25_5_, reduced to the table length when larger.
	    /// </summary>
	    public match_line_25_5( uint use_line_size = 100 )
	    {
            if ( use_line_size > slot_machine.match_line._25_5_.Length )
            {
                use_line_size = ( uint ) slot_machine.match_line._25_5_.Length;
            }
           
            for ( int line_cnt_ = 0 ; line_cnt_ < use_line_size ; line_cnt_++ )
            {
                _line_l.Add( slot_machine.match_line._25_5_[ line_cnt_ ] );
            }

            Array.Clear( _match , 0 , _match.Length );
	    }

	    public uint get_use_line_size( )
	    {
		    return ( UInt32 ) _line_l.Count;
	    }

        /// <summary>
        /// Same checks and run rule as match_line_3_5.match. A paying line records only its symbol,
        /// line bit set and per_line entry.
        /// </summary>
        public bool match( slot_machine.symbol[] s_ , ref List< slot_machine.result< slot_machine.symbol > > o_l_ )
        {
            if ( s_ == null || o_l_ == null )
            {
                StackFrame frame_ = new StackFrame( true );
                log_tool.log( "( {0}:{1} )" , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            if ( s_.Length != 15 )
            {
                StackFrame frame_ = new StackFrame( true );
                log_tool.log( "{0} ( {1}:{2} )" , s_.Length , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                return false;
            }

            UInt64 match_line_ = 0;
            foreach ( UInt64 l_num in _line_l )
            {
                match_line_ = 0;

                Array.Clear( _match , 0 , _match.Length );
                // Only cells whose bit is set in the line are read, each into column cnt_ % 5.
                for ( int cnt_ = 0 ; cnt_ < 15 ; cnt_++ )
                {
                    if ( slot_machine.match_line._mask_[ cnt_ ] != ( l_num & slot_machine.match_line._mask_[ cnt_ ] ) )
                    {
                        continue;
                    }
                    _match[ cnt_ % 5 ] = s_[ cnt_ ];
                }

                slot_machine.symbol s_min_ = _match[ 0 ];

                if ( s_min_.is_scatter( ) )
                {
                    continue;
                }

                if ( s_min_.is_bonus( ) && s_min_.is_wild( ) == false )
                {
                    continue;
                }

                // The run starts at bit 0 and grows left to right, so only 3, 7, 15 or 31 can pass
                // the switch below.
                match_line_ = slot_machine.match_line._mask_[ 0 ];
                for ( int j = 1 ; j < _match.Length ; j++ )
                {
                    if ( s_min_.is_wild( ) )
                    {
                        if ( _match[ j ].get_per_line( ).Count == 0 || _match[ j ].get_per_line( )[ 0 ].get_count( ) == 0 )
                        {
                            break;
                        }
                        s_min_ = _match[ j ];
                    }

                    if ( s_min_.get_id( ) != _match[ j ].get_id( ) && _match[ j ].is_wild( ) == false )
                    {
                        break;
                    }

                    match_line_ |= slot_machine.match_line._mask_[ j ];
                }
      

                slot_machine.per_line per_line_ = null;
                UInt32 size_of_symbols_ = 0;
                // Maps the run to its length: 3 → 2, 7 → 3, 15 → 4, 31 → 5. A lone first column is
                // skipped.
                switch ( match_line_ )
                {
                    case 3:
                        size_of_symbols_ = 2;
                        break;
                    case 7:
                        size_of_symbols_ = 3;
                        break;
                    case 15:
                        size_of_symbols_ = 4;
                        break;
                    case 31:
                        size_of_symbols_ = 5;
                        break;
                    default:
                        continue;
                }

                // A missing per_line entry for the run length drops the line silently.
                if ( ( 0 < size_of_symbols_ ) && ( s_min_.is_in_per_line_count( size_of_symbols_ , ref per_line_ ) ) )
                {
                    slot_machine.result< slot_machine.symbol > result_ = null;
                    slot_machine.result_pool< slot_machine.symbol >.bring_object( ref result_ );

                    if ( result_ == null )
                    {
                        StackFrame frame_ = new StackFrame( true );
                        log_tool.log( "( {0}:{1} )" , frame_.GetFileName( ) , frame_.GetFileLineNumber( ).ToString( ) );
                        return false;
                    }

                    result_.init( );

                    result_.set_symbol( ref s_min_ );
                    result_.set_line_no( l_num );
                    result_.set_per_line( ref per_line_ );

                    // The result goes to o_l_ without a wild count or symbol buffer; these setters
                    // are not called.
                    o_l_.Add( result_ );
                }
            }

            return true;
        }
    }
}
