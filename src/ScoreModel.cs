using System.Collections.Generic;
using Solnelix.Models;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// 得点の計算
    /// </summary>
    public class ScoreModel : BaseModel<ScoreModel>
    {
        /// <summary>これ以上繋げると1個ごとに得点が増える数</summary>
        public const int CHAIN_BONUS_START = 3;

        public override void Initialize()
        {
        }

        /// <summary>
        /// 消したブロックの得点を加える：基本点 × 個数 × 倍率 に、チェイン・コンボ・力・スキルのボーナス
        /// </summary>
        public static int AdditionalDeadLineScore(List<BaseBlockController> blocks, float rate)
        {
            var main = MainGameController.Instance;
            float chainBonus = 1f + 0.1f * System.Math.Max(0, blocks.Count - CHAIN_BONUS_START);
            float comboBonus = 1f + 0.1f * main.Combo;
            float powerBonus = 1f + main.BasePower / 100f;
            float skillBonus = 1f;
            if (main.PassiveSkillId == SkillEffectType.YOKAI_SCORE_UP)
            {
                skillBonus += main.PassivekillIdValue;
            }
            else if (main.PassiveSkillId == SkillEffectType.YOKAI_DELETE_SCORE_UP && blocks.Exists(b => b.BlockId == main.TokuteiYokaiBlockId))
            {
                skillBonus += main.PassivekillIdValue;
            }
            int score = (int)(main.BaseScore * blocks.Count * rate * chainBonus * comboBonus * powerBonus * skillBonus);
            main.Score += score;
            return score;
        }

        /// <summary>
        /// プラットフォームのスキル値をゲーム内の値にする（得点アップは百分率、他はそのまま：秒、個数、範囲、出現率）
        /// </summary>
        public static float PlatfomrSkillValueToGameSkillValue(SkillEffectType type, float value)
        {
            switch (type)
            {
                case SkillEffectType.YOKAI_SCORE_UP:
                case SkillEffectType.YOKAI_DELETE_SCORE_UP:
                    return value / 100f;
                default:
                    return value;
            }
        }
    }
}
