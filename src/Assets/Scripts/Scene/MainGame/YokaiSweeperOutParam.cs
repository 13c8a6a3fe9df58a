using System.Collections.Generic;
using Com.Soft.Samurai.Oosouji;
using Solnelix.Models;

/// <summary>
/// 妖怪スイーパーのリザルト（使ったスキル、消した妖怪の数）
/// </summary>
public class YokaiSweeperOutParam : MiniGameSingleResultDataBase
{
    /// <summary>消した妖怪の数</summary>
    public int deleteYokaiCount;

    private int chainYokaiCount;
    private Dictionary<int, int> deleteCountById = new Dictionary<int, int>();
    private Dictionary<SkillEffectType, int> skillCount = new Dictionary<SkillEffectType, int>();

    public override void Init()
    {
        base.Init();
        deleteYokaiCount = 0;
        chainYokaiCount = 0;
        deleteCountById.Clear();
        skillCount.Clear();
    }

    public override void UseSkillAdd(SkillEffectType skillId)
    {
        base.UseSkillAdd(skillId);
        skillCount[skillId] = GetCount(skillCount, skillId) + 1;
    }

    /// <summary>消した妖怪を種類ごとに数える（3体以上のチェインはチェイン数にも）</summary>
    public void AddDeleteBlocks(List<BaseBlockController> blocks, bool isChain)
    {
        foreach (var block in blocks)
        {
            deleteCountById[block.BlockId] = GetCount(deleteCountById, block.BlockId) + 1;
        }
        if (isChain)
        {
            chainYokaiCount += blocks.Count;
        }
    }

    private static int GetCount<T>(Dictionary<T, int> dict, T key)
    {
        int count;
        return dict.TryGetValue(key, out count) ? count : 0;
    }

    /// <summary>サーバーへ送るリザルト（妖怪のIDは 1:鬼火 2:雪女 3:ちょうちん小僧 4:河童 5:幽霊 6:黒髪）</summary>
    public MissionSingleResultYokaiSweeper CreateResult(int treasureBoxCount, int maxCombo)
    {
        var result = new MissionSingleResultYokaiSweeper();
        result.score = score;
        result.useSkillNum = useSkillNum;
        result.useSkill = new List<int>(useSkill);
        result.treasureBoxCount = treasureBoxCount;
        result.maxCombo = maxCombo;
        result.chainYokaiCount = chainYokaiCount;
        result.oniDeleteCount = GetCount(deleteCountById, 1);
        result.yukionnaDeleteCount = GetCount(deleteCountById, 2);
        result.tyochinDeleteCount = GetCount(deleteCountById, 3);
        result.kappaDeleteCount = GetCount(deleteCountById, 4);
        result.yureiDeleteCount = GetCount(deleteCountById, 5);
        result.kurokamiDeleteCount = GetCount(deleteCountById, 6);
        result.colorChangeUseSkillCount = GetCount(skillCount, SkillEffectType.YOKAI_COLOR_CHANGE);
        result.deleteYokaiUseSkillCount = GetCount(skillCount, SkillEffectType.YOKAI_CIRCLE_DELETE);
        result.bigYokaiUseSkillCount = GetCount(skillCount, SkillEffectType.YOKAI_BIG_BLOCK);
        result.rainbowYokaiUseSkillCount = GetCount(skillCount, SkillEffectType.YOKAI_RAINBOW);
        result.deleteYokaiCount = deleteYokaiCount;
        return result;
    }
}
