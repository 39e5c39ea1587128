/*
 * Holds an optional set of challenge limits and tests a gameplay screen against the ones that are
 * switched on. Each limit is an on flag plus a threshold. Each Set method switches one limit on
 * and marks conditionsSet. CancelExistingChallenge switches every limit off.
 * CheckVictoryConditions fails on the first limit that is broken. It passes when no limit is
 * broken, including when none is switched on.
 */
namespace GameStateManagement
{
    public class ChallengeWinConditions
    {
        public string infoString = "";

        public bool conditionsSet = false;

        public int challengeNumber;

        bool minCoinsOn = false;
        int minCoinsToGet;

        bool maxMissesOn = false;
        int maxMissesAllowed;

        bool minScoreOn = false;
        int minScoreAllowed;

        bool maxScoreOn = false;
        int maxScoreAllowed;

        bool maxWipeoutsOn = false;
        int maxWipeouts;

        bool minMaxStreakOn = false;
        int minMaxStreak;

        

        /// <summary>
        /// Only the flags are cleared. Thresholds, infoString and challengeNumber keep their
        /// values, but a threshold is ignored until its Set call switches it on again.
        /// </summary>
        public void CancelExistingChallenge()
        {
            minCoinsOn = false;
            maxMissesOn = false;
            minScoreOn = false;
            maxScoreOn = false;
            maxWipeoutsOn = false;
            minMaxStreakOn = false;
            conditionsSet = false;
        }
        public void SetMinCoins(int number)
        {
            minCoinsOn = true;
            minCoinsToGet = number;
            conditionsSet = true;
        }

        public void SetMaxMisses(int number)
        {
            maxMissesOn = true;
            maxMissesAllowed = number;
            conditionsSet = true;
        }

        public void SetMinScore(int number)
        {
            minScoreOn = true;
            minScoreAllowed = number;
            conditionsSet = true;
        }

        public void SetMaxScore(int number)
        {
            maxScoreOn = true;
            maxScoreAllowed = number;
            conditionsSet = true;
        }

        public void SetMaxWipeouts(int number)
        {
            maxWipeoutsOn = true;
            maxWipeouts = number;
            conditionsSet = true;
        }

        public void SetMinMaxStreak(int number)
        {
            minMaxStreakOn = true;
            minMaxStreak = number;
            conditionsSet = true;
        }

        /// <summary>
        /// Minimum limits fail only when the value is below the threshold, and maximum limits only
        /// when it is above. A value equal to the threshold passes either way.
        /// </summary>
        public bool CheckVictoryConditions(GameplayScreenParent gamePlayScreen)
        {
            if (minCoinsOn)
            {
                if (gamePlayScreen.coins.coinsCollected < minCoinsToGet)
                {
                    return false;
                }
            }
            if (maxMissesOn)
            {
                // Misses are boyds in the level minus those passed so far. For example, 20 in the
                // level with 17 passed gives 3, which fails only if maxMissesAllowed is 2 or less.
                if (gamePlayScreen.boyds.boydsInLevel - gamePlayScreen.boyds.numBoydsPassedTotal > maxMissesAllowed)
                {
                    return false;
                }
            }
            if (minScoreOn)
            {
                if (gamePlayScreen.score < minScoreAllowed)
                {
                    return false;
                }
            }
            if (maxScoreOn)
            {
                if (gamePlayScreen.score > maxScoreAllowed)
                {
                    return false;
                }
            }
            if (maxWipeoutsOn)
            {
                if (gamePlayScreen.timesWipedOut > maxWipeouts)
                {
                    return false;
                }
            }
            if (minMaxStreakOn)
            {
                // This checks the best streak reached, not the current streak.
                if (gamePlayScreen.boyds.maxStreak < minMaxStreak)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
