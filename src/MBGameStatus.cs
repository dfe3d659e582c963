using System;
using System.Linq;

namespace MassBreakers
{
    public class MBGameStatus
    {
        /// <summary> 残り機 </summary>
        public int rest;
        /// <summary> 最大残り機 </summary>
        public int maxRest;
        /// <summary> ループ回数 </summary>
        public int LoopCount;
        /// <summary> 基本倍率 </summary>
        public int BaseMultiple;
        /// <summary> 残機倍率 </summary>
        public int RemainingMultiple;
        /// <summary> 残機エクステンド回数 </summary>
        public int ExtendCount;
        /// <summary> 得点 </summary>
        public long score;
        /// <summary> 残機エクステンドスコア </summary>
        public long ExtendScore;
        /// <summary> 破壊数 </summary>
        public int BreakCount;
        /// <summary> タイマー </summary>
        public int timer;
        /// <summary> シーケンス </summary>
        public int sequence;


        /// <summary>
        /// Initializes the score and status.
        /// </summary>
        public void Initialize()
        {
            score = 0;
            rest = 3;
            maxRest = 3;
            LoopCount = 0;
            BaseMultiple = 0;
            RemainingMultiple = (maxRest - rest) + 1;
            ExtendCount = 0;
            // Extend thresholds double each time: 1,000,000, then 2,000,000, then 4,000,000.
            ExtendScore = (long)Math.Round(1000000 * Math.Pow(2, ExtendCount));
            timer = 0;
            sequence = 0;
            BreakCount = 0;
        }

        /// <summary>
        /// Adds the score.
        /// </summary>
        /// <param name="addScore">The add score.</param>
        public void AddScore(int addScore)
        {
            score += addScore;
            // Only one extend happens per call even if the score jumps past several thresholds.
            // The next call catches up.
            if (score >= ExtendScore)
            {
                ExtendCount++;
                ExtendScore = (long)Math.Round(1000000 * Math.Pow(2, ExtendCount));
                rest++;
                // maxRest rises only when rest exceeds it. An extend at full lives leaves maxRest
                // − rest + 1 unchanged, while one below full lowers it by one.
                maxRest = Math.Max(rest, maxRest);
            }
        }
    }
}
