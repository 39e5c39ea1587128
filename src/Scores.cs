/*
 * Keeps top-ten score tables for seven tracks in two sets, a local set and a GBL_ set. Each set is
 * stored as parallel fixed-length arrays, where the same index across the score, name, date and
 * four statistic arrays describes one run. submitScore routes a finished run by track number
 * through addToList into both sets and also forwards it to HighscoreComponent.Global as a packed
 * character message. importScores takes over another instance's local arrays and merges its global
 * rows; importFromHighScoresComponent rebuilds the global set from HighscoreComponent and
 * exportToHighScoresComponent pushes it back. A separate twenty-slot table records the highest
 * challenge number per gamertag.
 */
using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// note: serialization doesn't save array of enums (or something like that)
    /// </summary>
    public class Scores
    {
        /// <summary>
        /// Length of every per-track table. addToList, checkExists and every getStringForm loop run
        /// exactly this many slots, so each array handed to them must hold at least this many
        /// entries. Index 9, the last one, is the slot a new score has to beat.
        /// </summary>
        const int scoresToStore = 10;
        /// <summary>
        /// Twenty gamertag slots, filled front to back by setChallengeCompleted. An empty string
        /// marks the first unused slot and ends the scans in getMaxChallengeCompleted and
        /// setChallengeCompleted.
        /// </summary>
        public String[] gamertagsChallengesCompletdWith;
        /// <summary>
        /// Parallel to the gamertag array: slot i holds the highest challenge number recorded for
        /// the gamertag in slot i.
        /// </summary>
        public int[] challengeCompleted;
        //each each track
        public int[] scoresTrack1;
        public int[] scoresTrack2;
        public int[] scoresTrack3;
        public int[] scoresTrack4;
        public int[] scoresTrack5;
        public int[] scoresTrack6;
        public int[] scoresTrack7;
        /// <summary>
        /// Name for each local score slot, at the same index as the matching scores array. Unfilled
        /// slots stay null and print as empty lines through getStringForm.
        /// </summary>
        public String[] namesTrack1;
        public String[] namesTrack2;
        public String[] namesTrack3;
        public String[] namesTrack4;
        public String[] namesTrack5;
        public String[] namesTrack6;
        public String[] namesTrack7;
        /// <summary>
        /// Time of each local run, taken from DateTime.Now in submitScore. Unfilled slots keep
        /// default(DateTime).
        /// </summary>
        public DateTime[] whenTrack1;
        public DateTime[] whenTrack2;
        public DateTime[] whenTrack3;
        public DateTime[] whenTrack4;
        public DateTime[] whenTrack5;
        public DateTime[] whenTrack6;
        public DateTime[] whenTrack7;
        //extras for each track
        public char[] buoysPassedTrack1;
        public char[] buoysPassedTrack2;
        public char[] buoysPassedTrack3;
        public char[] buoysPassedTrack4;
        public char[] buoysPassedTrack5;
        public char[] buoysPassedTrack6;
        public char[] buoysPassedTrack7;
        /// <summary>
        /// Longest streak per run, stored as a character code like the other statistics.
        /// </summary>
        public char[] maxStreakTrack1;
        public char[] maxStreakTrack2;
        public char[] maxStreakTrack3;
        public char[] maxStreakTrack4;
        public char[] maxStreakTrack5;
        public char[] maxStreakTrack6;
        public char[] maxStreakTrack7;
        /// <summary>
        /// Coins per run as character codes. The constructor seeds no coin values, so seeded rows
        /// read as zero.
        /// </summary>
        public char[] coinsTrack1;
        public char[] coinsTrack2;
        public char[] coinsTrack3;
        public char[] coinsTrack4;
        public char[] coinsTrack5;
        public char[] coinsTrack6;
        public char[] coinsTrack7;
        /// <summary>
        /// Wipeouts per run as character codes.
        /// </summary>
        public char[] wipeoutsTrack1;
        public char[] wipeoutsTrack2;
        public char[] wipeoutsTrack3;
        public char[] wipeoutsTrack4;
        public char[] wipeoutsTrack5;
        public char[] wipeoutsTrack6;
        public char[] wipeoutsTrack7;
        //global
        public int[] GBL_scoresTrack1;
        public int[] GBL_scoresTrack2;
        public int[] GBL_scoresTrack3;
        public int[] GBL_scoresTrack4;
        public int[] GBL_scoresTrack5;
        public int[] GBL_scoresTrack6;
        public int[] GBL_scoresTrack7;
        /// <summary>
        /// Global names. A null name marks an empty slot, and exportToHighScoresComponent skips
        /// such slots.
        /// </summary>
        public String[] GBL_namesTrack1;
        public String[] GBL_namesTrack2;
        public String[] GBL_namesTrack3;
        public String[] GBL_namesTrack4;
        public String[] GBL_namesTrack5;
        public String[] GBL_namesTrack6;
        public String[] GBL_namesTrack7;
        /// <summary>
        /// Global run times. checkExists compares them exactly, so an imported row only counts as
        /// already present when its DateTime ticks match.
        /// </summary>
        public DateTime[] GBL_whenTrack1;
        public DateTime[] GBL_whenTrack2;
        public DateTime[] GBL_whenTrack3;
        public DateTime[] GBL_whenTrack4;
        public DateTime[] GBL_whenTrack5;
        public DateTime[] GBL_whenTrack6;
        public DateTime[] GBL_whenTrack7;
        /// <summary>
        /// Global statistics as character codes. exportToHighScoresComponent packs them into a
        /// message and importFromHighScoresComponent unpacks them.
        /// </summary>
        public char[] GBL_buoysPassedTrack1;
        public char[] GBL_buoysPassedTrack2;
        public char[] GBL_buoysPassedTrack3;
        public char[] GBL_buoysPassedTrack4;
        public char[] GBL_buoysPassedTrack5;
        public char[] GBL_buoysPassedTrack6;
        public char[] GBL_buoysPassedTrack7;
        public char[] GBL_maxStreakTrack1;
        public char[] GBL_maxStreakTrack2;
        public char[] GBL_maxStreakTrack3;
        public char[] GBL_maxStreakTrack4;
        public char[] GBL_maxStreakTrack5;
        public char[] GBL_maxStreakTrack6;
        public char[] GBL_maxStreakTrack7;
        public char[] GBL_coinsTrack1;
        public char[] GBL_coinsTrack2;
        public char[] GBL_coinsTrack3;
        public char[] GBL_coinsTrack4;
        public char[] GBL_coinsTrack5;
        public char[] GBL_coinsTrack6;
        public char[] GBL_coinsTrack7;
        public char[] GBL_wipeoutsTrack1;
        public char[] GBL_wipeoutsTrack2;
        public char[] GBL_wipeoutsTrack3;
        public char[] GBL_wipeoutsTrack4;
        public char[] GBL_wipeoutsTrack5;
        public char[] GBL_wipeoutsTrack6;
        public char[] GBL_wipeoutsTrack7;
        int saveVersion = 9991;

        /// <summary>
        /// Allocates every table at full length and seeds the global tables for tracks 1 to 6 with
        /// ten rows each. The global tables for track 7 and all local tables start empty, so any
        /// positive score can enter them.
        /// </summary>
        public Scores()
        {
            // The challenge table is fixed at twenty entries and is independent of scoresToStore.
            gamertagsChallengesCompletdWith = new String[20];
            challengeCompleted = new int[20];

            // Every gamertag slot starts as the empty string rather than null. Both challenge
            // methods treat "" as the end marker and call Equals on any other entry, so a null
            // slot would throw NullReferenceException instead of being read as free.
            for (int i = 0; i < 20; i++)
            {
                gamertagsChallengesCompletdWith[i] = "";
                challengeCompleted[i] = 0;
            }

            // Fresh arrays are zero-filled and the name arrays null-filled. Every local table
            // therefore starts with a last-slot score of 0, which any positive submission beats.
            scoresTrack1 = new int[scoresToStore];
            scoresTrack2 = new int[scoresToStore];
            scoresTrack3 = new int[scoresToStore];
            scoresTrack4 = new int[scoresToStore];
            scoresTrack5 = new int[scoresToStore];
            scoresTrack6 = new int[scoresToStore];
            scoresTrack7 = new int[scoresToStore];
            namesTrack1 = new String[scoresToStore];
            namesTrack2 = new String[scoresToStore];
            namesTrack3 = new String[scoresToStore];
            namesTrack4 = new String[scoresToStore];
            namesTrack5 = new String[scoresToStore];
            namesTrack6 = new String[scoresToStore];
            namesTrack7 = new String[scoresToStore];
            whenTrack1 = new DateTime[scoresToStore];
            whenTrack2 = new DateTime[scoresToStore];
            whenTrack3 = new DateTime[scoresToStore];
            whenTrack4 = new DateTime[scoresToStore];
            whenTrack5 = new DateTime[scoresToStore];
            whenTrack6 = new DateTime[scoresToStore];
            whenTrack7 = new DateTime[scoresToStore];
            buoysPassedTrack1 = new char[scoresToStore];
            buoysPassedTrack2 = new char[scoresToStore];
            buoysPassedTrack3 = new char[scoresToStore];
            buoysPassedTrack4 = new char[scoresToStore];
            buoysPassedTrack5 = new char[scoresToStore];
            buoysPassedTrack6 = new char[scoresToStore];
            buoysPassedTrack7 = new char[scoresToStore];
            maxStreakTrack1 = new char[scoresToStore];
            maxStreakTrack2 = new char[scoresToStore];
            maxStreakTrack3 = new char[scoresToStore];
            maxStreakTrack4 = new char[scoresToStore];
            maxStreakTrack5 = new char[scoresToStore];
            maxStreakTrack6 = new char[scoresToStore];
            maxStreakTrack7 = new char[scoresToStore];
            coinsTrack1 = new char[scoresToStore];
            coinsTrack2 = new char[scoresToStore];
            coinsTrack3 = new char[scoresToStore];
            coinsTrack4 = new char[scoresToStore];
            coinsTrack5 = new char[scoresToStore];
            coinsTrack6 = new char[scoresToStore];
            coinsTrack7 = new char[scoresToStore];
            wipeoutsTrack1 = new char[scoresToStore];
            wipeoutsTrack2 = new char[scoresToStore];
            wipeoutsTrack3 = new char[scoresToStore];
            wipeoutsTrack4 = new char[scoresToStore];
            wipeoutsTrack5 = new char[scoresToStore];
            wipeoutsTrack6 = new char[scoresToStore];
            wipeoutsTrack7 = new char[scoresToStore];
            

            // Global tables are allocated the same way; the seed rows below then overwrite tracks
            // 1 to 6.
            GBL_scoresTrack1 = new int[scoresToStore];
            GBL_scoresTrack2 = new int[scoresToStore];
            GBL_scoresTrack3 = new int[scoresToStore];
            GBL_scoresTrack4 = new int[scoresToStore];
            GBL_scoresTrack5 = new int[scoresToStore];
            GBL_scoresTrack6 = new int[scoresToStore];
            GBL_scoresTrack7 = new int[scoresToStore];
            GBL_namesTrack1 = new String[scoresToStore];
            GBL_namesTrack2 = new String[scoresToStore];
            GBL_namesTrack3 = new String[scoresToStore];
            GBL_namesTrack4 = new String[scoresToStore];
            GBL_namesTrack5 = new String[scoresToStore];
            GBL_namesTrack6 = new String[scoresToStore];
            GBL_namesTrack7 = new String[scoresToStore];
            GBL_whenTrack1 = new DateTime[scoresToStore];
            GBL_whenTrack2 = new DateTime[scoresToStore];
            GBL_whenTrack3 = new DateTime[scoresToStore];
            GBL_whenTrack4 = new DateTime[scoresToStore];
            GBL_whenTrack5 = new DateTime[scoresToStore];
            GBL_whenTrack6 = new DateTime[scoresToStore];
            GBL_whenTrack7 = new DateTime[scoresToStore];
            GBL_buoysPassedTrack1 = new char[scoresToStore];
            GBL_buoysPassedTrack2 = new char[scoresToStore];
            GBL_buoysPassedTrack3 = new char[scoresToStore];
            GBL_buoysPassedTrack4 = new char[scoresToStore];
            GBL_buoysPassedTrack5 = new char[scoresToStore];
            GBL_buoysPassedTrack6 = new char[scoresToStore];
            GBL_buoysPassedTrack7 = new char[scoresToStore];
            GBL_maxStreakTrack1 = new char[scoresToStore];
            GBL_maxStreakTrack2 = new char[scoresToStore];
            GBL_maxStreakTrack3 = new char[scoresToStore];
            GBL_maxStreakTrack4 = new char[scoresToStore];
            GBL_maxStreakTrack5 = new char[scoresToStore];
            GBL_maxStreakTrack6 = new char[scoresToStore];
            GBL_maxStreakTrack7 = new char[scoresToStore];
            GBL_coinsTrack1 = new char[scoresToStore];
            GBL_coinsTrack2 = new char[scoresToStore];
            GBL_coinsTrack3 = new char[scoresToStore];
            GBL_coinsTrack4 = new char[scoresToStore];
            GBL_coinsTrack5 = new char[scoresToStore];
            GBL_coinsTrack6 = new char[scoresToStore];
            GBL_coinsTrack7 = new char[scoresToStore];
            GBL_wipeoutsTrack1 = new char[scoresToStore];
            GBL_wipeoutsTrack2 = new char[scoresToStore];
            GBL_wipeoutsTrack3 = new char[scoresToStore];
            GBL_wipeoutsTrack4 = new char[scoresToStore];
            GBL_wipeoutsTrack5 = new char[scoresToStore];
            GBL_wipeoutsTrack6 = new char[scoresToStore];
            GBL_wipeoutsTrack7 = new char[scoresToStore];
            

            // Seed rows for global track 1. Each track's rows run from index 0 to 9 in strictly
            // descending score order, which addToList depends on: it compares only against slot 9
            // and bubbles upward, so an out-of-order seed would leave the table unsorted. Coins
            // are never set here and stay at character code 0.
            GBL_scoresTrack1[0] = 26260;
            GBL_namesTrack1[0] = "RiverRider";
            // The DateTime is built from a raw tick count. checkExists later compares these exact
            // ticks when deciding whether an imported row is already present.
            GBL_whenTrack1[0] = new DateTime(634026239331990000);
            // Statistics are written as character literals whose code is the count. getStringForm
            // prints the numeric code, not the glyph.
            GBL_buoysPassedTrack1[0] = 'D';
            GBL_maxStreakTrack1[0] = '#';
            // A wipeout count of zero is the character with code 0. Escaped literals like this and
            // printable ones alike stand for their numeric codes.
            GBL_wipeoutsTrack1[0] = '\x00';
            GBL_scoresTrack1[1] = 21480;
            GBL_namesTrack1[1] = "WaveRunner42";
            GBL_whenTrack1[1] = new DateTime(634033135120150000);
            GBL_buoysPassedTrack1[1] = 'A';
            GBL_maxStreakTrack1[1] = '\x1A';
            GBL_wipeoutsTrack1[1] = '\x00';
            GBL_scoresTrack1[2] = 20720;
            GBL_namesTrack1[2] = "CalmHarbor";
            GBL_whenTrack1[2] = new DateTime(634037421139220000);
            GBL_buoysPassedTrack1[2] = 'B';
            GBL_maxStreakTrack1[2] = '\x1C';
            GBL_wipeoutsTrack1[2] = '\x00';
            GBL_scoresTrack1[3] = 20490;
            GBL_namesTrack1[3] = "RiverRider";
            GBL_whenTrack1[3] = new DateTime(634026230247830000);
            GBL_buoysPassedTrack1[3] = 'C';
            GBL_maxStreakTrack1[3] = 'C';
            GBL_wipeoutsTrack1[3] = '\x00';
            GBL_scoresTrack1[4] = 20410;
            GBL_namesTrack1[4] = "CalmHarbor";
            GBL_whenTrack1[4] = new DateTime(634025995983020000);
            GBL_buoysPassedTrack1[4] = '@';
            GBL_maxStreakTrack1[4] = '@';
            GBL_wipeoutsTrack1[4] = '\x01';
            GBL_scoresTrack1[5] = 19670;
            GBL_namesTrack1[5] = "RiverRider";
            GBL_whenTrack1[5] = new DateTime(634026236128700000);
            GBL_buoysPassedTrack1[5] = 'B';
            GBL_maxStreakTrack1[5] = 'B';
            GBL_wipeoutsTrack1[5] = '\x00';

            GBL_scoresTrack1[6] = 16626;
            GBL_namesTrack1[6] = "RiverRider";
            GBL_whenTrack1[6] = new DateTime(634027034843640000);
            GBL_buoysPassedTrack1[6] = '8';
            GBL_maxStreakTrack1[6] = '8';
            GBL_wipeoutsTrack1[6] = '\x05';
            GBL_scoresTrack1[7] = 15549;
            GBL_namesTrack1[7] = "SwiftKeel";
            GBL_whenTrack1[7] = new DateTime(634037506409710000);
            GBL_buoysPassedTrack1[7] = '?';
            GBL_maxStreakTrack1[7] = '\x1A';
            GBL_wipeoutsTrack1[7] = '\x03';
            GBL_scoresTrack1[8] = 14270;
            GBL_namesTrack1[8] = "SwiftKeel";
            GBL_whenTrack1[8] = new DateTime(634026162294620000);
            GBL_buoysPassedTrack1[8] = 'C';
            GBL_maxStreakTrack1[8] = 'C';
            GBL_wipeoutsTrack1[8] = '\x06';
            GBL_scoresTrack1[9] = 8540;
            GBL_namesTrack1[9] = "WaveRunner42";
            GBL_whenTrack1[9] = new DateTime(634033122277160000);
            GBL_buoysPassedTrack1[9] = '.';
            GBL_maxStreakTrack1[9] = '.';
            GBL_wipeoutsTrack1[9] = '\x03';
            // Seed rows for global track 2, again descending from index 0.
            GBL_scoresTrack2[0] = 46994;
            GBL_namesTrack2[0] = "SwiftKeel";
            GBL_whenTrack2[0] = new DateTime(634037497058200000);
            GBL_buoysPassedTrack2[0] = '6';
            GBL_maxStreakTrack2[0] = '6';
            GBL_wipeoutsTrack2[0] = '\x02';
            GBL_scoresTrack2[1] = 45650;
            GBL_namesTrack2[1] = "CalmHarbor";
            GBL_whenTrack2[1] = new DateTime(634037432859330000);
            GBL_buoysPassedTrack2[1] = '6';
            GBL_maxStreakTrack2[1] = '6';
            GBL_wipeoutsTrack2[1] = '\x00';
            GBL_scoresTrack2[2] = 45423;
            GBL_namesTrack2[2] = "SwiftKeel";
            GBL_whenTrack2[2] = new DateTime(634026163488130000);
            GBL_buoysPassedTrack2[2] = '6';
            GBL_maxStreakTrack2[2] = '6';
            GBL_wipeoutsTrack2[2] = '\x02';
            GBL_scoresTrack2[3] = 40993;
            GBL_namesTrack2[3] = "SwiftKeel";
            GBL_whenTrack2[3] = new DateTime(634037507362760000);
            GBL_buoysPassedTrack2[3] = '6';
            GBL_maxStreakTrack2[3] = '6';
            GBL_wipeoutsTrack2[3] = '\x03';
            GBL_scoresTrack2[4] = 40440;
            GBL_namesTrack2[4] = "WaveRunner42";
            GBL_whenTrack2[4] = new DateTime(634033123401650000);
            GBL_buoysPassedTrack2[4] = '6';
            GBL_maxStreakTrack2[4] = '6';
            GBL_wipeoutsTrack2[4] = '\x02';
            GBL_scoresTrack2[5] = 38546;
            GBL_namesTrack2[5] = "RiverRider";
            GBL_whenTrack2[5] = new DateTime(634026208175280000);
            GBL_buoysPassedTrack2[5] = '6';
            GBL_maxStreakTrack2[5] = '6';
            GBL_wipeoutsTrack2[5] = '\x06';
            GBL_scoresTrack2[6] = 37470;
            GBL_namesTrack2[6] = "WaveRunner42";
            GBL_whenTrack2[6] = new DateTime(634033136174310000);
            GBL_buoysPassedTrack2[6] = '6';
            GBL_maxStreakTrack2[6] = '6';
            GBL_wipeoutsTrack2[6] = '\x00';
            GBL_scoresTrack2[7] = 35720;
            GBL_namesTrack2[7] = "CalmHarbor";
            GBL_whenTrack2[7] = new DateTime(634025983460440000);
            GBL_buoysPassedTrack2[7] = '6';
            GBL_maxStreakTrack2[7] = '6';
            GBL_wipeoutsTrack2[7] = '\x06';
            GBL_scoresTrack2[8] = 30548;
            GBL_namesTrack2[8] = "RiverRider";
            GBL_whenTrack2[8] = new DateTime(634026207268700000);
            GBL_buoysPassedTrack2[8] = '5';
            GBL_maxStreakTrack2[8] = '5';
            GBL_wipeoutsTrack2[8] = '\x04';
            GBL_scoresTrack2[9] = 27070;
            GBL_namesTrack2[9] = "SwiftKeel";
            GBL_whenTrack2[9] = new DateTime(634037495938080000);
            GBL_buoysPassedTrack2[9] = '3';
            GBL_maxStreakTrack2[9] = '3';
            GBL_wipeoutsTrack2[9] = '\x04';
            // Seed rows for global track 3, descending from index 0.
            GBL_scoresTrack3[0] = 23330;
            GBL_namesTrack3[0] = "WaveRunner42";
            GBL_whenTrack3[0] = new DateTime(634033137577750000);
            GBL_buoysPassedTrack3[0] = '8';
            GBL_maxStreakTrack3[0] = '"';
            GBL_wipeoutsTrack3[0] = '\x00';
            GBL_scoresTrack3[1] = 20220;
            GBL_namesTrack3[1] = "CalmHarbor";
            GBL_whenTrack3[1] = new DateTime(634037433854350000);
            GBL_buoysPassedTrack3[1] = '7';
            GBL_maxStreakTrack3[1] = '\x1D';
            GBL_wipeoutsTrack3[1] = '\x00';
            GBL_scoresTrack3[2] = 15220;
            GBL_namesTrack3[2] = "SwiftKeel";
            GBL_whenTrack3[2] = new DateTime(634037508314790000);
            GBL_buoysPassedTrack3[2] = '6';
            GBL_maxStreakTrack3[2] = '\x19';
            GBL_wipeoutsTrack3[2] = '\x00';
            GBL_scoresTrack3[3] = 14390;
            GBL_namesTrack3[3] = "WaveRunner42";
            GBL_whenTrack3[3] = new DateTime(634033124482970000);
            GBL_buoysPassedTrack3[3] = '.';
            GBL_maxStreakTrack3[3] = '.';
            GBL_wipeoutsTrack3[3] = '\x00';
            GBL_scoresTrack3[4] = 13650;
            GBL_namesTrack3[4] = "RiverRider";
            GBL_whenTrack3[4] = new DateTime(634026218532680000);
            GBL_buoysPassedTrack3[4] = '+';
            GBL_maxStreakTrack3[4] = '+';
            GBL_wipeoutsTrack3[4] = '\x00';
            GBL_scoresTrack3[5] = 13350;
            GBL_namesTrack3[5] = "CalmHarbor";
            GBL_whenTrack3[5] = new DateTime(634025990226970000);
            GBL_buoysPassedTrack3[5] = ')';
            GBL_maxStreakTrack3[5] = ')';
            GBL_wipeoutsTrack3[5] = '\x00';
            GBL_scoresTrack3[6] = 12180;
            GBL_namesTrack3[6] = "CalmHarbor";
            GBL_whenTrack3[6] = new DateTime(634025986805950000);
            GBL_buoysPassedTrack3[6] = ',';
            GBL_maxStreakTrack3[6] = ',';
            GBL_wipeoutsTrack3[6] = '\x02';
            GBL_scoresTrack3[7] = 11850;
            GBL_namesTrack3[7] = "CalmHarbor";
            GBL_whenTrack3[7] = new DateTime(634025985814530000);
            GBL_buoysPassedTrack3[7] = '5';
            GBL_maxStreakTrack3[7] = '5';
            GBL_wipeoutsTrack3[7] = '\x02';
            GBL_scoresTrack3[8] = 7290;
            GBL_namesTrack3[8] = "CalmHarbor";
            GBL_whenTrack3[8] = new DateTime(634025988320750000);
            GBL_buoysPassedTrack3[8] = '\x1C';
            GBL_maxStreakTrack3[8] = '\x1C';
            GBL_wipeoutsTrack3[8] = '\x03';
            GBL_scoresTrack3[9] = 6416;
            GBL_namesTrack3[9] = "DockHand";
            GBL_whenTrack3[9] = new DateTime(634025242714900000);
            GBL_buoysPassedTrack3[9] = '3';
            GBL_maxStreakTrack3[9] = '3';
            GBL_wipeoutsTrack3[9] = '\x04';
            // Seed rows for global track 4, descending from index 0.
            GBL_scoresTrack4[0] = 26450;
            GBL_namesTrack4[0] = "CalmHarbor";
            GBL_whenTrack4[0] = new DateTime(634037436565690000);
            GBL_buoysPassedTrack4[0] = '>';
            GBL_maxStreakTrack4[0] = '>';
            GBL_wipeoutsTrack4[0] = '\x01';
            GBL_scoresTrack4[1] = 25540;
            GBL_namesTrack4[1] = "RiverRider";
            GBL_whenTrack4[1] = new DateTime(634026221680610000);
            GBL_buoysPassedTrack4[1] = '9';
            GBL_maxStreakTrack4[1] = '9';
            GBL_wipeoutsTrack4[1] = '\x00';
            GBL_scoresTrack4[2] = 22472;
            GBL_namesTrack4[2] = "WaveRunner42";
            GBL_whenTrack4[2] = new DateTime(634033138623590000);
            GBL_buoysPassedTrack4[2] = '=';
            GBL_maxStreakTrack4[2] = '=';
            GBL_wipeoutsTrack4[2] = '\x02';
            GBL_scoresTrack4[3] = 19610;
            GBL_namesTrack4[3] = "WaveRunner42";
            GBL_whenTrack4[3] = new DateTime(634033129313200000);
            GBL_buoysPassedTrack4[3] = '8';
            GBL_maxStreakTrack4[3] = '8';
            GBL_wipeoutsTrack4[3] = '\x00';
            GBL_scoresTrack4[4] = 18456;
            GBL_namesTrack4[4] = "CalmHarbor";
            GBL_whenTrack4[4] = new DateTime(634037435061400000);
            GBL_buoysPassedTrack4[4] = '<';
            GBL_maxStreakTrack4[4] = '<';
            GBL_wipeoutsTrack4[4] = '\x02';
            GBL_scoresTrack4[5] = 17432;
            GBL_namesTrack4[5] = "SwiftKeel";
            GBL_whenTrack4[5] = new DateTime(634037509253220000);
            GBL_buoysPassedTrack4[5] = '<';
            GBL_maxStreakTrack4[5] = '*';
            GBL_wipeoutsTrack4[5] = '\x04';
            GBL_scoresTrack4[6] = 16890;
            GBL_namesTrack4[6] = "CalmHarbor";
            GBL_whenTrack4[6] = new DateTime(634025991396620000);
            GBL_buoysPassedTrack4[6] = '6';
            GBL_maxStreakTrack4[6] = '6';
            GBL_wipeoutsTrack4[6] = '\x00';
            GBL_scoresTrack4[7] = 16802;
            GBL_namesTrack4[7] = "SwiftKeel";
            GBL_whenTrack4[7] = new DateTime(634026165576170000);
            GBL_buoysPassedTrack4[7] = '<';
            GBL_maxStreakTrack4[7] = '<';
            GBL_wipeoutsTrack4[7] = '\x04';
            GBL_scoresTrack4[8] = 16592;
            GBL_namesTrack4[8] = "WaveRunner42";
            GBL_whenTrack4[8] = new DateTime(634033126973460000);
            GBL_buoysPassedTrack4[8] = ':';
            GBL_maxStreakTrack4[8] = ':';
            GBL_wipeoutsTrack4[8] = '\x01';
            GBL_scoresTrack4[9] = 10120;
            GBL_namesTrack4[9] = "RiverRider";
            GBL_whenTrack4[9] = new DateTime(634026171305390000);
            GBL_buoysPassedTrack4[9] = ';';
            GBL_maxStreakTrack4[9] = ';';
            GBL_wipeoutsTrack4[9] = '\x09';
            // Seed rows for global track 5, descending from index 0.
            GBL_scoresTrack5[0] = 38007;
            GBL_namesTrack5[0] = "RiverRider";
            GBL_whenTrack5[0] = new DateTime(634026184594780000);
            GBL_buoysPassedTrack5[0] = '6';
            GBL_maxStreakTrack5[0] = ',';
            GBL_wipeoutsTrack5[0] = '\x03';
            GBL_scoresTrack5[1] = 35120;
            GBL_namesTrack5[1] = "RiverRider";
            GBL_whenTrack5[1] = new DateTime(634026223172150000);
            GBL_buoysPassedTrack5[1] = '7';
            GBL_maxStreakTrack5[1] = '7';
            GBL_wipeoutsTrack5[1] = '\x00';
            GBL_scoresTrack5[2] = 33170;
            GBL_namesTrack5[2] = "CalmHarbor";
            GBL_whenTrack5[2] = new DateTime(634037437926550000);
            GBL_buoysPassedTrack5[2] = '7';
            GBL_maxStreakTrack5[2] = '7';
            GBL_wipeoutsTrack5[2] = '\x00';
            GBL_scoresTrack5[3] = 31690;
            GBL_namesTrack5[3] = "WaveRunner42";
            GBL_whenTrack5[3] = new DateTime(634033131812400000);
            GBL_buoysPassedTrack5[3] = '7';
            GBL_maxStreakTrack5[3] = '7';
            GBL_wipeoutsTrack5[3] = '\x00';
            GBL_scoresTrack5[4] = 29734;
            GBL_namesTrack5[4] = "RiverRider";
            GBL_whenTrack5[4] = new DateTime(634026255769150000);
            GBL_buoysPassedTrack5[4] = '6';
            GBL_maxStreakTrack5[4] = '6';
            GBL_wipeoutsTrack5[4] = '\x03';
            GBL_scoresTrack5[5] = 28650;
            GBL_namesTrack5[5] = "CalmHarbor";
            GBL_whenTrack5[5] = new DateTime(634025992743970000);
            GBL_buoysPassedTrack5[5] = '7';
            GBL_maxStreakTrack5[5] = '7';
            GBL_wipeoutsTrack5[5] = '\x01';
            GBL_scoresTrack5[6] = 26124;
            GBL_namesTrack5[6] = "SwiftKeel";
            GBL_whenTrack5[6] = new DateTime(634026166640840000);
            GBL_buoysPassedTrack5[6] = '6';
            GBL_maxStreakTrack5[6] = '6';
            GBL_wipeoutsTrack5[6] = '\x04';
            GBL_scoresTrack5[7] = 25676;
            GBL_namesTrack5[7] = "CalmHarbor";
            GBL_whenTrack5[7] = new DateTime(634037504790020000);
            GBL_buoysPassedTrack5[7] = '6';
            GBL_maxStreakTrack5[7] = '\x1F';
            GBL_wipeoutsTrack5[7] = '\x03';
            GBL_scoresTrack5[8] = 24740;
            GBL_namesTrack5[8] = "SwiftKeel";
            GBL_whenTrack5[8] = new DateTime(634037510361920000);
            GBL_buoysPassedTrack5[8] = '5';
            GBL_maxStreakTrack5[8] = '\x1C';
            GBL_wipeoutsTrack5[8] = '\x05';
            GBL_scoresTrack5[9] = 16535;
            GBL_namesTrack5[9] = "RiverRider";
            GBL_whenTrack5[9] = new DateTime(634025234458060000);
            GBL_buoysPassedTrack5[9] = '4';
            GBL_maxStreakTrack5[9] = '4';
            GBL_wipeoutsTrack5[9] = '\x08';
            // Track 6 is the last seeded track. After the constructor, GBL track 7 holds ten zero
            // scores with null names.
            GBL_scoresTrack6[0] = 42074;
            GBL_namesTrack6[0] = "CalmHarbor";
            GBL_whenTrack6[0] = new DateTime(634037500566530000);
            GBL_buoysPassedTrack6[0] = '7';
            GBL_maxStreakTrack6[0] = '7';
            GBL_wipeoutsTrack6[0] = '\x02';
            GBL_scoresTrack6[1] = 34150;
            GBL_namesTrack6[1] = "CalmHarbor";
            GBL_whenTrack6[1] = new DateTime(634037502817950000);
            GBL_buoysPassedTrack6[1] = '7';
            GBL_maxStreakTrack6[1] = '7';
            GBL_wipeoutsTrack6[1] = '\x00';
            GBL_scoresTrack6[2] = 28160;
            GBL_namesTrack6[2] = "CalmHarbor";
            GBL_whenTrack6[2] = new DateTime(634037499670810000);
            GBL_buoysPassedTrack6[2] = '6';
            GBL_maxStreakTrack6[2] = '6';
            GBL_wipeoutsTrack6[2] = '\x02';
            GBL_scoresTrack6[3] = 27074;
            GBL_namesTrack6[3] = "CalmHarbor";
            GBL_whenTrack6[3] = new DateTime(634037439392840000);
            GBL_buoysPassedTrack6[3] = '7';
            GBL_maxStreakTrack6[3] = '7';
            GBL_wipeoutsTrack6[3] = '\x01';
            GBL_scoresTrack6[4] = 24908;
            GBL_namesTrack6[4] = "SwiftKeel";
            GBL_whenTrack6[4] = new DateTime(634037498168810000);
            GBL_buoysPassedTrack6[4] = '3';
            GBL_maxStreakTrack6[4] = '3';
            GBL_wipeoutsTrack6[4] = '\x01';
            GBL_scoresTrack6[5] = 24141;
            GBL_namesTrack6[5] = "RiverRider";
            GBL_whenTrack6[5] = new DateTime(634026224238990000);
            GBL_buoysPassedTrack6[5] = '3';
            GBL_maxStreakTrack6[5] = '3';
            GBL_wipeoutsTrack6[5] = '\x03';
            GBL_scoresTrack6[6] = 22338;
            GBL_namesTrack6[6] = "SwiftKeel";
            GBL_whenTrack6[6] = new DateTime(634026167602410000);
            GBL_buoysPassedTrack6[6] = '4';
            GBL_maxStreakTrack6[6] = '4';
            GBL_wipeoutsTrack6[6] = '\x02';
            GBL_scoresTrack6[7] = 18113;
            GBL_namesTrack6[7] = "CalmHarbor";
            GBL_whenTrack6[7] = new DateTime(634025994078890000);
            GBL_buoysPassedTrack6[7] = '4';
            GBL_maxStreakTrack6[7] = '4';
            GBL_wipeoutsTrack6[7] = '\x03';
            GBL_scoresTrack6[8] = 16228;
            GBL_namesTrack6[8] = "WaveRunner42";
            GBL_whenTrack6[8] = new DateTime(634033132781650000);
            GBL_buoysPassedTrack6[8] = '2';
            GBL_maxStreakTrack6[8] = '2';
            GBL_wipeoutsTrack6[8] = '\x01';
            GBL_scoresTrack6[9] = 10830;
            GBL_namesTrack6[9] = "CalmHarbor";
            GBL_whenTrack6[9] = new DateTime(634037492786440000);
            GBL_buoysPassedTrack6[9] = '1';
            GBL_maxStreakTrack6[9] = '1';
            GBL_wipeoutsTrack6[9] = '\x05';
        }

        /******************* adding/storing scores ***********************/
        public bool submitScore(int trackNumber, int submittedScore, String name, int buoysPassed, int maxStreak, int coinsCollected, int wipeouts, PlayerIndex PI)
        {
            // The timestamp is taken once and shared, so the local and global copies of a run
            // carry identical DateTime values and checkExists can match them exactly later.
            DateTime when = DateTime.Now;
            // Stays false for track numbers outside 1 to 7, where no table is touched.
            bool TORF = false;

            // Each case inserts the run into the local table for that track and keeps that result,
            // then inserts it into the global table and ignores whether that succeeded. Example:
            // local track 3 has a last-slot score of 12000 and the global table 6416. A run of
            // 9000 makes the local insert return false, yet it still enters the global table.
            switch (trackNumber)
            {
                case 1:
                    // The seven cases differ only in which track's arrays they pass. Adding a
                    // track means adding fields, constructor allocations and a case in every
                    // switch in this class.
                    TORF = addToList(ref scoresTrack1, ref namesTrack1, ref buoysPassedTrack1, ref maxStreakTrack1, ref coinsTrack1, ref wipeoutsTrack1, ref whenTrack1, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    addToList(ref GBL_scoresTrack1, ref GBL_namesTrack1, ref GBL_buoysPassedTrack1, ref GBL_maxStreakTrack1, ref GBL_coinsTrack1, ref GBL_wipeoutsTrack1, ref GBL_whenTrack1, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 2:
                    TORF = addToList(ref scoresTrack2, ref namesTrack2, ref buoysPassedTrack2, ref maxStreakTrack2, ref coinsTrack2, ref wipeoutsTrack2, ref whenTrack2, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    addToList(ref GBL_scoresTrack2, ref GBL_namesTrack2, ref GBL_buoysPassedTrack2, ref GBL_maxStreakTrack2, ref GBL_coinsTrack2, ref GBL_wipeoutsTrack2, ref GBL_whenTrack2, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when); 
                    break;
                case 3:
                    TORF = addToList(ref scoresTrack3, ref namesTrack3, ref buoysPassedTrack3, ref maxStreakTrack3, ref coinsTrack3, ref wipeoutsTrack3, ref whenTrack3, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    addToList(ref GBL_scoresTrack3, ref GBL_namesTrack3, ref GBL_buoysPassedTrack3, ref GBL_maxStreakTrack3, ref GBL_coinsTrack3, ref GBL_wipeoutsTrack3, ref GBL_whenTrack3, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 4:
                    TORF = addToList(ref scoresTrack4, ref namesTrack4, ref buoysPassedTrack4, ref maxStreakTrack4, ref coinsTrack4, ref wipeoutsTrack4, ref whenTrack4, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    addToList(ref GBL_scoresTrack4, ref GBL_namesTrack4, ref GBL_buoysPassedTrack4, ref GBL_maxStreakTrack4, ref GBL_coinsTrack4, ref GBL_wipeoutsTrack4, ref GBL_whenTrack4, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 5:
                    TORF = addToList(ref scoresTrack5, ref namesTrack5, ref buoysPassedTrack5, ref maxStreakTrack5, ref coinsTrack5, ref wipeoutsTrack5, ref whenTrack5, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    addToList(ref GBL_scoresTrack5, ref GBL_namesTrack5, ref GBL_buoysPassedTrack5, ref GBL_maxStreakTrack5, ref GBL_coinsTrack5, ref GBL_wipeoutsTrack5, ref GBL_whenTrack5, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 6:
                    TORF = addToList(ref scoresTrack6, ref namesTrack6, ref buoysPassedTrack6, ref maxStreakTrack6, ref coinsTrack6, ref wipeoutsTrack6, ref whenTrack6, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    addToList(ref GBL_scoresTrack6, ref GBL_namesTrack6, ref GBL_buoysPassedTrack6, ref GBL_maxStreakTrack6, ref GBL_coinsTrack6, ref GBL_wipeoutsTrack6, ref GBL_whenTrack6, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 7:
                    TORF = addToList(ref scoresTrack7, ref namesTrack7, ref buoysPassedTrack7, ref maxStreakTrack7, ref coinsTrack7, ref wipeoutsTrack7, ref whenTrack7, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    addToList(ref GBL_scoresTrack7, ref GBL_namesTrack7, ref GBL_buoysPassedTrack7, ref GBL_maxStreakTrack7, ref GBL_coinsTrack7, ref GBL_wipeoutsTrack7, ref GBL_whenTrack7, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
            }

            //always want to update high scores component...
            AddToHighScoreComponent(trackNumber, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when, PI);

            // The returned flag reports only the local insert. The HighscoreComponent call above
            // runs for every track number, including ones no case handles.
            return TORF;
        }

        /// <summary>
        /// Inserts a run that already carries its own timestamp into that track's global table,
        /// without touching the local tables or HighscoreComponent.
        /// </summary>
        public bool submitGlobalScore(int trackNumber, int submittedScore, String name, int buoysPassed, int maxStreak, int coinsCollected, int wipeouts, DateTime when)
        {
            // Unknown track numbers fall through the switch and nothing changes.
            switch (trackNumber)
            {
                case 1:
                    addToList(ref GBL_scoresTrack1, ref GBL_namesTrack1, ref GBL_buoysPassedTrack1, ref GBL_maxStreakTrack1, ref GBL_coinsTrack1, ref GBL_wipeoutsTrack1, ref GBL_whenTrack1, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 2:
                    addToList(ref GBL_scoresTrack2, ref GBL_namesTrack2, ref GBL_buoysPassedTrack2, ref GBL_maxStreakTrack2, ref GBL_coinsTrack2, ref GBL_wipeoutsTrack2, ref GBL_whenTrack2, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 3:
                    addToList(ref GBL_scoresTrack3, ref GBL_namesTrack3, ref GBL_buoysPassedTrack3, ref GBL_maxStreakTrack3, ref GBL_coinsTrack3, ref GBL_wipeoutsTrack3, ref GBL_whenTrack3, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 4:
                    addToList(ref GBL_scoresTrack4, ref GBL_namesTrack4, ref GBL_buoysPassedTrack4, ref GBL_maxStreakTrack4, ref GBL_coinsTrack4, ref GBL_wipeoutsTrack4, ref GBL_whenTrack4, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 5:
                    addToList(ref GBL_scoresTrack5, ref GBL_namesTrack5, ref GBL_buoysPassedTrack5, ref GBL_maxStreakTrack5, ref GBL_coinsTrack5, ref GBL_wipeoutsTrack5, ref GBL_whenTrack5, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 6:
                    addToList(ref GBL_scoresTrack6, ref GBL_namesTrack6, ref GBL_buoysPassedTrack6, ref GBL_maxStreakTrack6, ref GBL_coinsTrack6, ref GBL_wipeoutsTrack6, ref GBL_whenTrack6, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
                case 7:
                    addToList(ref GBL_scoresTrack7, ref GBL_namesTrack7, ref GBL_buoysPassedTrack7, ref GBL_maxStreakTrack7, ref GBL_coinsTrack7, ref GBL_wipeoutsTrack7, ref GBL_whenTrack7, submittedScore, name, buoysPassed, maxStreak, coinsCollected, wipeouts, when);
                    break;
            }

            // Returns true even when the track is unknown or the score is too low to enter, so
            // callers cannot tell from it whether anything changed.
            return true;
        }



        /// <summary>
        /// Packs the four statistics and the track number into a nine-character message. Each value
        /// is cast to a single char and the five are joined by spaces, putting them at indexes 0,
        /// 2, 4, 6 and 8. Example: buoys 54, streak 44, coins 0, wipeouts 3 and track 5 give
        /// character codes 54, 32, 44, 32, 0, 32, 3, 32, 5. The int-to-char cast keeps only the low
        /// 16 bits in the default unchecked context, so 65536 would arrive as 0.
        /// </summary>
        public bool AddToHighScoreComponent(int trackNumber, int submittedScore, String name, int buoysPassed, int maxStreak, int coinsCollected, int wipeouts, DateTime when, PlayerIndex PI)
        {
            String message = (char)buoysPassed + " " + (char)maxStreak + " " + (char)coinsCollected
                + " " + (char)wipeouts + " " + (char)trackNumber;

            // The call's result is not inspected, so this method returns true regardless of what
            // the component did with the score.
            HighscoreComponent.Global.SetNewScore(trackNumber, PI, submittedScore, message);
            return true;
        }

        /// <summary>
        /// Inserts one run into a sorted top-ten table held as seven parallel arrays. The new run
        /// first overwrites the last slot, then moves up one place at a time while it is strictly
        /// greater than the row above. Precondition: every array has at least scoresToStore entries
        /// and scores is already in descending order. All seven arrays are swapped together so each
        /// index keeps describing a single run.
        /// </summary>
        public bool addToList(ref int[] scores, ref String[] names, ref char[] buoys, ref char[] maxStreak, ref char[] coins, ref char[] wipeouts, ref DateTime[] when,
            int newScore, String newName, int newbuoysPassed, int newMaxStreak, int newCoinsCollected, int newWipeouts, DateTime newWhen)
        {
            //goes in last place
            if (newScore > scores[scoresToStore - 1])
            {
                // Entry requires a score strictly greater than the current last one. A tie with
                // slot 9 is rejected and false returned, and in a freshly zeroed table a score of
                // 0 never enters. The old row in slot 9 is overwritten here and is lost.
                scores[scoresToStore - 1] = newScore;
                names[scoresToStore - 1] = newName;
                // Statistics are narrowed to char here. Only values from 0 to 65535 come back
                // unchanged when cast to int later.
                buoys[scoresToStore - 1] = (char)newbuoysPassed;
                maxStreak[scoresToStore - 1] = (char)newMaxStreak;
                coins[scoresToStore - 1] = (char)newCoinsCollected;
                wipeouts[scoresToStore - 1] = (char)newWipeouts;
                when[scoresToStore - 1] = newWhen;

                // Worked example: scores 50, 40, 30, 20, 10, then five zeros, and a new score of
                // 35. The 35 replaces the zero at index 9, then swaps past the zeros at 8 to 5,
                // past 10 at 4, 20 at 3 and 30 at 2. It stops at index 2 because 35 is not greater
                // than 40. The table becomes 50, 40, 35, 30, 20, 10, 0, 0, 0, 0.
                for (int i = scoresToStore - 1; i > 0; i--)
                {
                    // The comparison is strict, so an equal score stops the move and a new run
                    // tied with an older one ends up below it.
                    if (scores[i] > scores[i - 1])
                    {
                        //cache values
                        int score = scores[i - 1];
                        // The row above is held in locals so it can be written into slot i once
                        // the current row has moved up. Skipping any one of the seven arrays would
                        // leave that column out of step with the scores.
                        String name = names[i - 1];
                        char buoy = buoys[i - 1];
                        char maxStrk = maxStreak[i - 1];
                        char cns = coins[i - 1];
                        char wpts = wipeouts[i - 1];
                        DateTime timestamp = when[i - 1];
                        //move current up
                        scores[i - 1] = scores[i];
                        names[i - 1] = names[i];
                        buoys[i - 1] = buoys[i];
                        maxStreak[i - 1] = maxStreak[i];
                        coins[i - 1] = coins[i];
                        wipeouts[i - 1] = wipeouts[i];
                        when[i - 1] = when[i];

                        //move from prev to current
                        scores[i] = score;
                        names[i] = name;
                        buoys[i] = buoy;
                        maxStreak[i] = maxStrk;
                        coins[i] = cns;
                        wipeouts[i] = wpts;
                        when[i] = timestamp;
                    }
                    else
                        break;//no point in checking the rest, since they've been sorted already
                }
                // True means the run is now somewhere in the table, possibly still at index 9.
                return true;
            }
            // A rejected run leaves every array untouched.
            return false;
        }

        /******************* TO STRING ***********************/
        public String getNamesLocal(int trackNumber)
        {
            // Selects the local names column for the track and formats it one name per line. Track
            // numbers outside 1 to 7 return a padded no-data message, while the other column
            // getters return an empty string for the same case.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(namesTrack1);
                case 2:
                    return getStringForm(namesTrack2);
                case 3:
                    return getStringForm(namesTrack3);
                case 4:
                    return getStringForm(namesTrack4);
                case 5:
                    return getStringForm(namesTrack5);
                case 6:
                    return getStringForm(namesTrack6);
                case 7:
                    return getStringForm(namesTrack7);
            }
            return "\n\n\n         Sorry, no data available";
        }

        public String getScoresLocal(int trackNumber)
        {
            // Returns the ten local scores for the track, each as two spaces plus the number and a
            // newline, for example "  26260\n". An unknown track gives an empty string.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(scoresTrack1);
                case 2:
                    return getStringForm(scoresTrack2);
                case 3:
                    return getStringForm(scoresTrack3);
                case 4:
                    return getStringForm(scoresTrack4);
                case 5:
                    return getStringForm(scoresTrack5);
                case 6:
                    return getStringForm(scoresTrack6);
                case 7:
                    return getStringForm(scoresTrack7);
            }
            return "";
        }

        public String getWhenLocal(int trackNumber)
        {
            // Dates go through ToShortDateString, so the text follows the current culture, and
            // empty slots show the date of default(DateTime).
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(whenTrack1);
                case 2:
                    return getStringForm(whenTrack2);
                case 3:
                    return getStringForm(whenTrack3);
                case 4:
                    return getStringForm(whenTrack4);
                case 5:
                    return getStringForm(whenTrack5);
                case 6:
                    return getStringForm(whenTrack6);
                case 7:
                    return getStringForm(whenTrack7);
            }
            return "";
        }


        public String getbuoysLocal(int trackNumber)
        {
            // Buoy counts pass through the char overload of getStringForm and print as numbers, so
            // a stored character with code 54 appears as "  54".
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(buoysPassedTrack1);
                case 2:
                    return getStringForm(buoysPassedTrack2);
                case 3:
                    return getStringForm(buoysPassedTrack3);
                case 4:
                    return getStringForm(buoysPassedTrack4);
                case 5:
                    return getStringForm(buoysPassedTrack5);
                case 6:
                    return getStringForm(buoysPassedTrack6);
                case 7:
                    return getStringForm(buoysPassedTrack7);
            }
            return "";
        }

        public String getMaxStreakLocal(int trackNumber)
        {
            // Streaks come back as numeric codes, with the same unknown-track fallback as the
            // other local getters.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(maxStreakTrack1);
                case 2:
                    return getStringForm(maxStreakTrack2);
                case 3:
                    return getStringForm(maxStreakTrack3);
                case 4:
                    return getStringForm(maxStreakTrack4);
                case 5:
                    return getStringForm(maxStreakTrack5);
                case 6:
                    return getStringForm(maxStreakTrack6);
                case 7:
                    return getStringForm(maxStreakTrack7);
            }
            return "";
        }

        public String getCoinsLocal(int trackNumber)
        {
            // Coins come back as numeric codes; unfilled slots print 0.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(coinsTrack1);
                case 2:
                    return getStringForm(coinsTrack2);
                case 3:
                    return getStringForm(coinsTrack3);
                case 4:
                    return getStringForm(coinsTrack4);
                case 5:
                    return getStringForm(coinsTrack5);
                case 6:
                    return getStringForm(coinsTrack6);
                case 7:
                    return getStringForm(coinsTrack7);
            }
            return "";
        }


        public String getWipeoutsLocal(int trackNumber)
        {
            // Wipeouts come back as numeric codes; unknown track numbers give an empty string.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(wipeoutsTrack1);
                case 2:
                    return getStringForm(wipeoutsTrack2);
                case 3:
                    return getStringForm(wipeoutsTrack3);
                case 4:
                    return getStringForm(wipeoutsTrack4);
                case 5:
                    return getStringForm(wipeoutsTrack5);
                case 6:
                    return getStringForm(wipeoutsTrack6);
                case 7:
                    return getStringForm(wipeoutsTrack7);
            }
            return "";
        }

        public String getNamesGlobal(int trackNumber)
        {
            // The global getters read the GBL_ arrays with the same formatting and fallbacks as
            // the local ones. Names include the constructor's seed rows until
            // importFromHighScoresComponent clears them.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(GBL_namesTrack1);
                case 2:
                    return getStringForm(GBL_namesTrack2);
                case 3:
                    return getStringForm(GBL_namesTrack3);
                case 4:
                    return getStringForm(GBL_namesTrack4);
                case 5:
                    return getStringForm(GBL_namesTrack5);
                case 6:
                    return getStringForm(GBL_namesTrack6);
                case 7:
                    return getStringForm(GBL_namesTrack7);
            }
            return "\n\n\n         Sorry, no data available";
        }

        public String getScoresGlobal(int trackNumber)
        {
            // Ten global scores as text, one per line. Track 7 shows ten zeros until a run is
            // added.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(GBL_scoresTrack1);
                case 2:
                    return getStringForm(GBL_scoresTrack2);
                case 3:
                    return getStringForm(GBL_scoresTrack3);
                case 4:
                    return getStringForm(GBL_scoresTrack4);
                case 5:
                    return getStringForm(GBL_scoresTrack5);
                case 6:
                    return getStringForm(GBL_scoresTrack6);
                case 7:
                    return getStringForm(GBL_scoresTrack7);
            }
            return "";
        }

        public String getWhenGlobal(int trackNumber)
        {
            // Global dates through ToShortDateString, so the text follows the current culture; the
            // time of day is dropped.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(GBL_whenTrack1);
                case 2:
                    return getStringForm(GBL_whenTrack2);
                case 3:
                    return getStringForm(GBL_whenTrack3);
                case 4:
                    return getStringForm(GBL_whenTrack4);
                case 5:
                    return getStringForm(GBL_whenTrack5);
                case 6:
                    return getStringForm(GBL_whenTrack6);
                case 7:
                    return getStringForm(GBL_whenTrack7);
            }
            return "";
        }


        public String getbuoysGlobal(int trackNumber)
        {
            // Global buoy counts as numeric codes.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(GBL_buoysPassedTrack1);
                case 2:
                    return getStringForm(GBL_buoysPassedTrack2);
                case 3:
                    return getStringForm(GBL_buoysPassedTrack3);
                case 4:
                    return getStringForm(GBL_buoysPassedTrack4);
                case 5:
                    return getStringForm(GBL_buoysPassedTrack5);
                case 6:
                    return getStringForm(GBL_buoysPassedTrack6);
                case 7:
                    return getStringForm(GBL_buoysPassedTrack7);
            }
            return "";
        }

        public String getMaxStreakGlobal(int trackNumber)
        {
            // Global streaks as numeric codes.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(GBL_maxStreakTrack1);
                case 2:
                    return getStringForm(GBL_maxStreakTrack2);
                case 3:
                    return getStringForm(GBL_maxStreakTrack3);
                case 4:
                    return getStringForm(GBL_maxStreakTrack4);
                case 5:
                    return getStringForm(GBL_maxStreakTrack5);
                case 6:
                    return getStringForm(GBL_maxStreakTrack6);
                case 7:
                    return getStringForm(GBL_maxStreakTrack7);
            }
            return "";
        }

        public String getCoinsGlobal(int trackNumber)
        {
            // Global coin counts. The seed data sets none, so seeded rows print 0 until they are
            // replaced.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(GBL_coinsTrack1);
                case 2:
                    return getStringForm(GBL_coinsTrack2);
                case 3:
                    return getStringForm(GBL_coinsTrack3);
                case 4:
                    return getStringForm(GBL_coinsTrack4);
                case 5:
                    return getStringForm(GBL_coinsTrack5);
                case 6:
                    return getStringForm(GBL_coinsTrack6);
                case 7:
                    return getStringForm(GBL_coinsTrack7);
            }
            return "";
        }


        public String getWipeoutsGlobal(int trackNumber)
        {
            // Global wipeouts as numeric codes; an unknown track gives an empty string.
            switch (trackNumber)
            {
                case 1:
                    return getStringForm(GBL_wipeoutsTrack1);
                case 2:
                    return getStringForm(GBL_wipeoutsTrack2);
                case 3:
                    return getStringForm(GBL_wipeoutsTrack3);
                case 4:
                    return getStringForm(GBL_wipeoutsTrack4);
                case 5:
                    return getStringForm(GBL_wipeoutsTrack5);
                case 6:
                    return getStringForm(GBL_wipeoutsTrack6);
                case 7:
                    return getStringForm(GBL_wipeoutsTrack7);
            }
            return "";
        }

        /// <summary>
        /// Joins the first scoresToStore entries, each prefixed by two spaces and ended by a
        /// newline. An array shorter than scoresToStore throws IndexOutOfRangeException; longer
        /// arrays have their extra entries ignored.
        /// </summary>
        public String getStringForm(int[] data)
        {
            String output = "";
            for (int i = 0; i < scoresToStore; i++)
            {
                output += "  " + data[i] + "\n";
            }
            return output;
        }

        /// <summary>
        /// Casts each char back to int before appending, so the text shows the stored count rather
        /// than the character itself, and code 0 prints as 0. For small counts the character itself
        /// would be an unprintable control character.
        /// </summary>
        public String getStringForm(char[] data)
        {
            String output = "";
            for (int i = 0; i < scoresToStore; i++)
            {
                output += "  " + (int)data[i] + "\n";
            }
            return output;
        }

        /// <summary>
        /// Names carry no leading spaces. A null entry concatenates as an empty string, so an
        /// unfilled slot produces just a newline.
        /// </summary>
        public String getStringForm(String[] data)
        {
            String output = "";
            for (int i = 0; i < scoresToStore; i++)
            {
                output += data[i] + "\n";
            }
            return output;
        }

        /// <summary>
        /// ToShortDateString drops the time of day, and a default slot prints the date of
        /// default(DateTime).
        /// </summary>
        public String getStringForm(DateTime[] data)
        {
            String output = "";
            for (int i = 0; i < scoresToStore; i++)
            {
                output += data[i].ToShortDateString() + "\n";
            }

            return output;
        }

        /******************* NETWORK THINGS ***********************/

        public bool importScores(Scores importedScores)
        {
            // Takes over the other instance's local tables and challenge table by copying array
            // references, so both objects share the same arrays afterward and a change made
            // through either shows in the other. Its global tables are not taken over; they are
            // merged row by row below.
            gamertagsChallengesCompletdWith = importedScores.gamertagsChallengesCompletdWith;
            challengeCompleted = importedScores.challengeCompleted;

            scoresTrack1 = importedScores.scoresTrack1;
            scoresTrack2 = importedScores.scoresTrack2;
            scoresTrack3 = importedScores.scoresTrack3;
            scoresTrack4 = importedScores.scoresTrack4;
            scoresTrack5 = importedScores.scoresTrack5;
            scoresTrack6 = importedScores.scoresTrack6;
            scoresTrack7 = importedScores.scoresTrack7;
            namesTrack1 = importedScores.namesTrack1;
            namesTrack2 = importedScores.namesTrack2;
            namesTrack3 = importedScores.namesTrack3;
            namesTrack4 = importedScores.namesTrack4;
            namesTrack5 = importedScores.namesTrack5;
            namesTrack6 = importedScores.namesTrack6;
            namesTrack7 = importedScores.namesTrack7;
            whenTrack1 = importedScores.whenTrack1;
            whenTrack2 = importedScores.whenTrack2;
            whenTrack3 = importedScores.whenTrack3;
            whenTrack4 = importedScores.whenTrack4;
            whenTrack5 = importedScores.whenTrack5;
            whenTrack6 = importedScores.whenTrack6;
            whenTrack7 = importedScores.whenTrack7;
            //extras for each track
            buoysPassedTrack1 = importedScores.buoysPassedTrack1;
            buoysPassedTrack2 = importedScores.buoysPassedTrack2;
            buoysPassedTrack3 = importedScores.buoysPassedTrack3;
            buoysPassedTrack4 = importedScores.buoysPassedTrack4;
            buoysPassedTrack5 = importedScores.buoysPassedTrack5;
            buoysPassedTrack6 = importedScores.buoysPassedTrack6;
            buoysPassedTrack7 = importedScores.buoysPassedTrack7;
            maxStreakTrack1 = importedScores.maxStreakTrack1;
            maxStreakTrack2 = importedScores.maxStreakTrack2;
            maxStreakTrack3 = importedScores.maxStreakTrack3;
            maxStreakTrack4 = importedScores.maxStreakTrack4;
            maxStreakTrack5 = importedScores.maxStreakTrack5;
            maxStreakTrack6 = importedScores.maxStreakTrack6;
            maxStreakTrack7 = importedScores.maxStreakTrack7;
            coinsTrack1 = importedScores.coinsTrack1;
            coinsTrack2 = importedScores.coinsTrack2;
            coinsTrack3 = importedScores.coinsTrack3;
            coinsTrack4 = importedScores.coinsTrack4;
            coinsTrack5 = importedScores.coinsTrack5;
            coinsTrack6 = importedScores.coinsTrack6;
            coinsTrack7 = importedScores.coinsTrack7;
            wipeoutsTrack1 = importedScores.wipeoutsTrack1;
            wipeoutsTrack2 = importedScores.wipeoutsTrack2;
            wipeoutsTrack3 = importedScores.wipeoutsTrack3;
            wipeoutsTrack4 = importedScores.wipeoutsTrack4;
            wipeoutsTrack5 = importedScores.wipeoutsTrack5;
            wipeoutsTrack6 = importedScores.wipeoutsTrack6;
            wipeoutsTrack7 = importedScores.wipeoutsTrack7;

            //submit only new global scores into the global tables.
            for (int i = 0; i < scoresToStore; i++)
            {
                // Each imported global row is compared with this instance's global table for the
                // same track. It is submitted only if no row with the same score, name and time is
                // present, and addToList still drops it unless it beats the current last slot.
                // Each track and row has its own try, so an exception such as a short imported
                // array skips only that row.
                try
                {
                    // checkExists evaluates names[i].Equals only when the score already matches,
                    // because && stops at the first false operand. A null name in such a slot
                    // throws, and the catch below skips the row.
                    if (!doesThisExist(1, importedScores.GBL_scoresTrack1[i], importedScores.GBL_namesTrack1[i], importedScores.GBL_whenTrack1[i]))
                        submitGlobalScore(1, importedScores.GBL_scoresTrack1[i], importedScores.GBL_namesTrack1[i], importedScores.GBL_buoysPassedTrack1[i],
                        importedScores.GBL_maxStreakTrack1[i], importedScores.GBL_coinsTrack1[i], importedScores.GBL_wipeoutsTrack1[i], importedScores.GBL_whenTrack1[i]);
                }
                catch { }

                // Track 2 repeats the same check and submit, whether or not track 1 threw for this
                // row.
                try
                {
                    if (!doesThisExist(2, importedScores.GBL_scoresTrack2[i], importedScores.GBL_namesTrack2[i], importedScores.GBL_whenTrack2[i]))
                        submitGlobalScore(2, importedScores.GBL_scoresTrack2[i], importedScores.GBL_namesTrack2[i], importedScores.GBL_buoysPassedTrack2[i],
                        importedScores.GBL_maxStreakTrack2[i], importedScores.GBL_coinsTrack2[i], importedScores.GBL_wipeoutsTrack2[i], importedScores.GBL_whenTrack2[i]);
                }
                catch { }

                try
                {
                    if (!doesThisExist(3, importedScores.GBL_scoresTrack3[i], importedScores.GBL_namesTrack3[i], importedScores.GBL_whenTrack3[i]))
                        submitGlobalScore(3, importedScores.GBL_scoresTrack3[i], importedScores.GBL_namesTrack3[i], importedScores.GBL_buoysPassedTrack3[i],
                        importedScores.GBL_maxStreakTrack3[i], importedScores.GBL_coinsTrack3[i], importedScores.GBL_wipeoutsTrack3[i], importedScores.GBL_whenTrack3[i]);
                }
                catch { }

                try
                {
                    if (!doesThisExist(4, importedScores.GBL_scoresTrack4[i], importedScores.GBL_namesTrack4[i], importedScores.GBL_whenTrack4[i]))
                        submitGlobalScore(4, importedScores.GBL_scoresTrack4[i], importedScores.GBL_namesTrack4[i], importedScores.GBL_buoysPassedTrack4[i],
                        importedScores.GBL_maxStreakTrack4[i], importedScores.GBL_coinsTrack4[i], importedScores.GBL_wipeoutsTrack4[i], importedScores.GBL_whenTrack4[i]);
                }
                catch { }

                try
                {
                    if (!doesThisExist(5, importedScores.GBL_scoresTrack5[i], importedScores.GBL_namesTrack5[i], importedScores.GBL_whenTrack5[i]))
                        submitGlobalScore(5, importedScores.GBL_scoresTrack5[i], importedScores.GBL_namesTrack5[i], importedScores.GBL_buoysPassedTrack5[i],
                        importedScores.GBL_maxStreakTrack5[i], importedScores.GBL_coinsTrack5[i], importedScores.GBL_wipeoutsTrack5[i], importedScores.GBL_whenTrack5[i]);
                }
                catch { }
                try
                {
                    if (!doesThisExist(6, importedScores.GBL_scoresTrack6[i], importedScores.GBL_namesTrack6[i], importedScores.GBL_whenTrack6[i]))
                        submitGlobalScore(6, importedScores.GBL_scoresTrack6[i], importedScores.GBL_namesTrack6[i], importedScores.GBL_buoysPassedTrack6[i],
                        importedScores.GBL_maxStreakTrack6[i], importedScores.GBL_coinsTrack6[i], importedScores.GBL_wipeoutsTrack6[i], importedScores.GBL_whenTrack6[i]);
                }
                catch { }

                try
                {
                    if (!doesThisExist(7, importedScores.GBL_scoresTrack7[i], importedScores.GBL_namesTrack7[i], importedScores.GBL_whenTrack7[i]))
                        submitGlobalScore(7, importedScores.GBL_scoresTrack7[i], importedScores.GBL_namesTrack7[i], importedScores.GBL_buoysPassedTrack7[i],
                        importedScores.GBL_maxStreakTrack7[i], importedScores.GBL_coinsTrack7[i], importedScores.GBL_wipeoutsTrack7[i], importedScores.GBL_whenTrack7[i]);
                }
                catch { }
            }
            // Always true, however many rows were merged or skipped.
            return true;
        }

        /// <summary>
        /// Routes to checkExists with the track's global score, name and time columns. An unknown
        /// track returns true, which callers read as already present, so nothing is submitted for
        /// it.
        /// </summary>
        public bool doesThisExist(int trackNumber, int importedScore, String importedName, DateTime importedWhen)
        {
            switch (trackNumber)
            {
                case 1:
                    return checkExists(ref GBL_scoresTrack1, ref GBL_namesTrack1, ref GBL_whenTrack1, importedScore, importedName, importedWhen);
                case 2:
                    return checkExists(ref GBL_scoresTrack2, ref GBL_namesTrack2, ref GBL_whenTrack2, importedScore, importedName, importedWhen);
                case 3:
                    return checkExists(ref GBL_scoresTrack3, ref GBL_namesTrack3, ref GBL_whenTrack3, importedScore, importedName, importedWhen);
                case 4:
                    return checkExists(ref GBL_scoresTrack4, ref GBL_namesTrack4, ref GBL_whenTrack4, importedScore, importedName, importedWhen);
                case 5:
                    return checkExists(ref GBL_scoresTrack5, ref GBL_namesTrack5, ref GBL_whenTrack5, importedScore, importedName, importedWhen);
                case 6:
                    return checkExists(ref GBL_scoresTrack6, ref GBL_namesTrack6, ref GBL_whenTrack6, importedScore, importedName, importedWhen);
                case 7:
                    return checkExists(ref GBL_scoresTrack7, ref GBL_namesTrack7, ref GBL_whenTrack7, importedScore, importedName, importedWhen);
            }
            return true;// don't submit
        }

        /// <summary>
        /// Linear scan of all scoresToStore slots. A row matches only when the score, the name
        /// (ordinal, case-sensitive string Equals) and the DateTime are all equal. Example: an
        /// imported row with the same score and name but a time one tick apart does not match, and
        /// false is returned.
        /// </summary>
        public bool checkExists(ref int[] scores, ref String[] names, ref DateTime[] when,
            int importedScore, String importedName, DateTime importedWhen)
        {
            //check that it doesn't exist already.
            for (int i = 0; i < scoresToStore; i++)
            {
                if ((scores[i] == importedScore) && (names[i].Equals(importedName)) && (when[i] == importedWhen))
                {
                    return true; // don't submit
                }
            }
            return false; // can be submitted
        }

        /******************* NETWORK THINGS ***********************/

        public bool importFromHighScoresComponent(String currenGamertag)
        {
            // Rebuilds the global tables from HighscoreComponent. It clears them first, so the
            // seed rows and any merged rows are dropped, then reads each track's entries and
            // inserts them through submitGlobalScore. The cleared tables hold zeros, so any
            // positive score enters until ten are held, after which addToList keeps the best ten
            // in order.
            zeroGlobalScores();
            // One buffer of scoresToStore entries serves all seven tracks. Each loop reads only up
            // to the count just returned, so leftovers from an earlier track are never read.
            Highscore[] highScore = new Highscore[scoresToStore];

            // The returned count bounds the loop below; buffer entries past it are ignored.
            int highScoreCount = HighscoreComponent.Global.GetHighscores(1, highScore);

            for (int i = 0; i < highScoreCount; i++)
            {
                // The gamer name is read outside the try block, so only the parsing and insert
                // steps below are guarded.
                String name = highScore[i].Gamer;
                try
                {
                    int score = (int)highScore[i].Score;
                    String message = highScore[i].Message;
                    DateTime when = highScore[i].When;
                    // Statistics come from the message characters at indexes 0, 2, 4 and 6, the
                    // layout that AddToHighScoreComponent and exportToHighScoresComponent write
                    // with single spaces between values. A message shorter than seven characters
                    // throws IndexOutOfRangeException, which the empty catch swallows, dropping
                    // that entry.
                    int buoysPassed = (int)message[0];
                    int maxStreak = (int)message[2];
                    int coins = (int)message[4];
                    int wipeouts = (int)message[6];

                    // The component's stored time is passed along, so the row keeps its original
                    // timestamp rather than the time of import.
                    submitGlobalScore(1, score, name, buoysPassed, maxStreak, coins, wipeouts, when);
                }
                catch { }

            }

            // Tracks 2 to 6 repeat the same read, parse and submit loop with their own track
            // numbers.
            highScoreCount = HighscoreComponent.Global.GetHighscores(2, highScore);

            for (int i = 0; i < highScoreCount; i++)
            {
                String name = highScore[i].Gamer;
                try
                {
                    int score = (int)highScore[i].Score;
                    String message = highScore[i].Message;
                    DateTime when = highScore[i].When;
                    int buoysPassed = (int)message[0];
                    int maxStreak = (int)message[2];
                    int coins = (int)message[4];
                    int wipeouts = (int)message[6];

                    submitGlobalScore(2, score, name, buoysPassed, maxStreak, coins, wipeouts, when);
                }
                catch { }
            }

            highScoreCount = HighscoreComponent.Global.GetHighscores(3, highScore);

            for (int i = 0; i < highScoreCount; i++)
            {
                String name = highScore[i].Gamer;
                try
                {
                    int score = (int)highScore[i].Score;
                    String message = highScore[i].Message;
                    DateTime when = highScore[i].When;
                    int buoysPassed = (int)message[0];
                    int maxStreak = (int)message[2];
                    int coins = (int)message[4];
                    int wipeouts = (int)message[6];

                    submitGlobalScore(3, score, name, buoysPassed, maxStreak, coins, wipeouts, when);
                }
                catch { }
            }

            highScoreCount = HighscoreComponent.Global.GetHighscores(4, highScore);

            for (int i = 0; i < highScoreCount; i++)
            {
                String name = highScore[i].Gamer;
                try
                {
                    int score = (int)highScore[i].Score;
                    String message = highScore[i].Message;
                    DateTime when = highScore[i].When;
                    int buoysPassed = (int)message[0];
                    int maxStreak = (int)message[2];
                    int coins = (int)message[4];
                    int wipeouts = (int)message[6];

                    submitGlobalScore(4, score, name, buoysPassed, maxStreak, coins, wipeouts, when);
                }
                catch { }
            }

            highScoreCount = HighscoreComponent.Global.GetHighscores(5, highScore);

            for (int i = 0; i < highScoreCount; i++)
            {
                String name = highScore[i].Gamer;
                try
                {
                    int score = (int)highScore[i].Score;
                    String message = highScore[i].Message;
                    DateTime when = highScore[i].When;
                    int buoysPassed = (int)message[0];
                    int maxStreak = (int)message[2];
                    int coins = (int)message[4];
                    int wipeouts = (int)message[6];

                    submitGlobalScore(5, score, name, buoysPassed, maxStreak, coins, wipeouts, when);
                }
                catch { }
            }

            highScoreCount = HighscoreComponent.Global.GetHighscores(6, highScore);

            for (int i = 0; i < highScoreCount; i++)
            {
                String name = highScore[i].Gamer;
                try
                {
                    int score = (int)highScore[i].Score;
                    String message = highScore[i].Message;
                    DateTime when = highScore[i].When;
                    int buoysPassed = (int)message[0];
                    int maxStreak = (int)message[2];
                    int coins = (int)message[4];
                    int wipeouts = (int)message[6];

                    submitGlobalScore(6, score, name, buoysPassed, maxStreak, coins, wipeouts, when);
                }
                catch { }
            }

            highScoreCount = HighscoreComponent.Global.GetHighscores(7, highScore);

            for (int i = 0; i < highScoreCount; i++)
            {
                String name = highScore[i].Gamer;
                try
                {
                    int score = (int)highScore[i].Score;
                    String message = highScore[i].Message;
                    DateTime when = highScore[i].When;
                    // Track 7 reads the statistics into char locals. They widen implicitly to int
                    // when passed to submitGlobalScore, giving the same values the int casts give
                    // for the other tracks.
                    char buoysPassed = (char)message[0];
                    char maxStreak = (char)message[2];
                    char coins = (char)message[4];
                    char wipeouts = (char)message[6];


                    submitGlobalScore(7, score, name, buoysPassed, maxStreak, coins, wipeouts, when);
                }
                catch { }
            }

            // Returns true regardless of how many entries were read or dropped.
            return true;
        }

        public bool exportToHighScoresComponent()
        {
            // Pushes every filled global row back to HighscoreComponent, rank by rank across all
            // seven tracks. Each message is the four statistics as characters joined by single
            // spaces: seven characters with no track character, which
            // importFromHighScoresComponent reads at indexes 0, 2, 4 and 6.
            for (int i = 0; i < scoresToStore; i++)
            {
                // One try covers all seven tracks for rank i. An exception from one call skips the
                // remaining tracks at that rank, and the loop continues with the next rank.
                try
                {
                    // Concatenating a char with a string appends the character itself, not its
                    // number. A count of 54 therefore becomes the character with code 54, matching
                    // the (char) casts in AddToHighScoreComponent.
                    String messageLocal01 = GBL_buoysPassedTrack1[i] + " " + GBL_maxStreakTrack1[i] + " " + GBL_coinsTrack1[i]
                        + " " + GBL_wipeoutsTrack1[i];
                    String messageLocal02 = GBL_buoysPassedTrack2[i] + " " + GBL_maxStreakTrack2[i] + " " + GBL_coinsTrack2[i]
                        + " " + GBL_wipeoutsTrack2[i];
                    String messageLocal03 = GBL_buoysPassedTrack3[i] + " " + GBL_maxStreakTrack3[i] + " " + GBL_coinsTrack3[i]
                        + " " + GBL_wipeoutsTrack3[i];
                    String messageLocal04 = GBL_buoysPassedTrack4[i] + " " + GBL_maxStreakTrack4[i] + " " + GBL_coinsTrack4[i]
                        + " " + GBL_wipeoutsTrack4[i];
                    String messageLocal05 = GBL_buoysPassedTrack5[i] + " " + GBL_maxStreakTrack5[i] + " " + GBL_coinsTrack5[i]
                        + " " + GBL_wipeoutsTrack5[i];
                    String messageLocal06 = GBL_buoysPassedTrack6[i] + " " + GBL_maxStreakTrack6[i] + " " + GBL_coinsTrack6[i]
                        + " " + GBL_wipeoutsTrack6[i];
                    String messageLocal07 = GBL_buoysPassedTrack7[i] + " " + GBL_maxStreakTrack7[i] + " " + GBL_coinsTrack7[i]
                        + " " + GBL_wipeoutsTrack7[i];
                    

                    // A null name marks a slot not filled since the last clear, and such rows are
                    // not sent. Each sent row carries its stored name and time instead of a
                    // PlayerIndex.
                    if (GBL_namesTrack1[i] != null)
                        HighscoreComponent.Global.SetNewScore(1, GBL_namesTrack1[i], GBL_scoresTrack1[i], messageLocal01, GBL_whenTrack1[i]);
                    if (GBL_namesTrack2[i] != null)
                        HighscoreComponent.Global.SetNewScore(2, GBL_namesTrack2[i], GBL_scoresTrack2[i], messageLocal02, GBL_whenTrack2[i]);
                    if (GBL_namesTrack3[i] != null)
                        HighscoreComponent.Global.SetNewScore(3, GBL_namesTrack3[i], GBL_scoresTrack3[i], messageLocal03, GBL_whenTrack3[i]);
                    if (GBL_namesTrack4[i] != null)
                        HighscoreComponent.Global.SetNewScore(4, GBL_namesTrack4[i], GBL_scoresTrack4[i], messageLocal04, GBL_whenTrack4[i]);
                    if (GBL_namesTrack5[i] != null)
                        HighscoreComponent.Global.SetNewScore(5, GBL_namesTrack5[i], GBL_scoresTrack5[i], messageLocal05, GBL_whenTrack5[i]);
                    if (GBL_namesTrack6[i] != null)
                        HighscoreComponent.Global.SetNewScore(6, GBL_namesTrack6[i], GBL_scoresTrack6[i], messageLocal06, GBL_whenTrack6[i]);
                    if (GBL_namesTrack7[i] != null)
                        HighscoreComponent.Global.SetNewScore(7, GBL_namesTrack7[i], GBL_scoresTrack7[i], messageLocal07, GBL_whenTrack7[i]);
                }
                catch { }
            }

            // Always true, whether or not any call threw.
            return true;
        }

        /// <summary>
        /// Replaces every global array with a new one instead of clearing in place. Scores become
        /// 0, names null, dates default and statistics code 0. Any other reference still holding
        /// the old arrays keeps the old rows. Afterwards any positive score enters a table, and
        /// exportToHighScoresComponent sends nothing until rows are added.
        /// </summary>
        public void zeroGlobalScores()
        {
            GBL_scoresTrack1 = new int[scoresToStore];
            GBL_scoresTrack2 = new int[scoresToStore];
            GBL_scoresTrack3 = new int[scoresToStore];
            GBL_scoresTrack4 = new int[scoresToStore];
            GBL_scoresTrack5 = new int[scoresToStore];
            GBL_scoresTrack6 = new int[scoresToStore];
            GBL_scoresTrack7 = new int[scoresToStore];
            GBL_namesTrack1 = new String[scoresToStore];
            GBL_namesTrack2 = new String[scoresToStore];
            GBL_namesTrack3 = new String[scoresToStore];
            GBL_namesTrack4 = new String[scoresToStore];
            GBL_namesTrack5 = new String[scoresToStore];
            GBL_namesTrack6 = new String[scoresToStore];
            GBL_namesTrack7 = new String[scoresToStore];
            GBL_whenTrack1 = new DateTime[scoresToStore];
            GBL_whenTrack2 = new DateTime[scoresToStore];
            GBL_whenTrack3 = new DateTime[scoresToStore];
            GBL_whenTrack4 = new DateTime[scoresToStore];
            GBL_whenTrack5 = new DateTime[scoresToStore];
            GBL_whenTrack6 = new DateTime[scoresToStore];
            GBL_whenTrack7 = new DateTime[scoresToStore];
            GBL_buoysPassedTrack1 = new char[scoresToStore];
            GBL_buoysPassedTrack2 = new char[scoresToStore];
            GBL_buoysPassedTrack3 = new char[scoresToStore];
            GBL_buoysPassedTrack4 = new char[scoresToStore];
            GBL_buoysPassedTrack5 = new char[scoresToStore];
            GBL_buoysPassedTrack6 = new char[scoresToStore];
            GBL_buoysPassedTrack7 = new char[scoresToStore];
            GBL_maxStreakTrack1 = new char[scoresToStore];
            GBL_maxStreakTrack2 = new char[scoresToStore];
            GBL_maxStreakTrack3 = new char[scoresToStore];
            GBL_maxStreakTrack4 = new char[scoresToStore];
            GBL_maxStreakTrack5 = new char[scoresToStore];
            GBL_maxStreakTrack6 = new char[scoresToStore];
            GBL_maxStreakTrack7 = new char[scoresToStore];
            GBL_coinsTrack1 = new char[scoresToStore];
            GBL_coinsTrack2 = new char[scoresToStore];
            GBL_coinsTrack3 = new char[scoresToStore];
            GBL_coinsTrack4 = new char[scoresToStore];
            GBL_coinsTrack5 = new char[scoresToStore];
            GBL_coinsTrack6 = new char[scoresToStore];
            GBL_coinsTrack7 = new char[scoresToStore];
            GBL_wipeoutsTrack1 = new char[scoresToStore];
            GBL_wipeoutsTrack2 = new char[scoresToStore];
            GBL_wipeoutsTrack3 = new char[scoresToStore];
            GBL_wipeoutsTrack4 = new char[scoresToStore];
            GBL_wipeoutsTrack5 = new char[scoresToStore];
            GBL_wipeoutsTrack6 = new char[scoresToStore];
            GBL_wipeoutsTrack7 = new char[scoresToStore];
        }

        /// <summary>
        /// Finds the gamertag's recorded challenge number by scanning slots in order.
        /// setChallengeCompleted fills slots front to back and this class never clears them, so
        /// reaching the first empty string means the gamertag is absent and 0 is returned. An
        /// unknown gamertag in a full table also yields 0.
        /// </summary>
        public int getMaxChallengeCompleted(String gamertag)
        {
            for (int i = 0; i < challengeCompleted.Length; i++)
            {
                // The empty-string check comes first, so Equals below only runs on slots inside
                // the filled range.
                if (gamertagsChallengesCompletdWith[i] == "")
                    return 0;
                if (gamertagsChallengesCompletdWith[i].Equals(gamertag))
                {
                    return challengeCompleted[i];
                }
            }
            return 0;
        }

        /// <summary>
        /// Records a challenge number for a gamertag, keeping only the highest. Example: the
        /// gamertag's slot holds 3. Setting 5 stores 5 and returns true; setting 2 or 3 leaves it
        /// unchanged and returns false. If all twenty slots belong to other gamertags, the call
        /// returns false and stores nothing.
        /// </summary>
        public bool setChallengeCompleted(String gamertag, int challengeNum)
        {
            for (int i = 0; i < challengeCompleted.Length; i++)
            {
                // Reaching a free slot means the gamertag is new, since any existing entry would
                // sit before it. The slot takes both the gamertag and the number.
                if (gamertagsChallengesCompletdWith[i] == "")
                {
                    gamertagsChallengesCompletdWith[i] = gamertag;
                    challengeCompleted[i] = challengeNum;
                    return true;
                }
                if (gamertagsChallengesCompletdWith[i].Equals(gamertag))
                {
                    // Only a strictly higher number replaces the stored one; an equal number
                    // counts as no change.
                    if (challengeCompleted[i] < challengeNum)
                    {
                        challengeCompleted[i] = challengeNum;
                        return true;
                    }
                    else return false;

                }
            }
            // Reached only when all twenty slots hold other gamertags.
            return false;
        }
    }
}
