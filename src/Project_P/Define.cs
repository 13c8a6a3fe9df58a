using Beltelio.Data;
using Solnelix.Models;

/// <summary>
/// ゲーム全体の定数と、アイテムのアイコン名・リソース名の決まり
/// </summary>
public static class Define
{
    /// <summary>チュートリアルをすべて終えたクエストの段階</summary>
    public const CatalogueComp.Level QUEST_LEVEL_TUTORIAL_ALL_CLEAR = CatalogueComp.Level.TUTORIAL_NONE;

    /// <summary>プレーヤー位置ごとの色 (スプライト名の接尾辞)</summary>
    public static readonly string[] PlayerColors = { "red", "blue", "green", "purple" };

    /// <summary>プレーヤー位置ごとの色 (16進)</summary>
    public static readonly string[] COLOR_CODE = { "e21a1a", "2e6cff", "2fb84a", "a24ae0" };

    public static string GameItemPowerupIconName(int id)
    {
        return string.Format("icon_item_power_{0:00}", id);
    }

    public static string GameItemEvolutionIconName(int id)
    {
        return string.Format("icon_item_evolution_{0:00}", id);
    }

    public static string GamePaintPieceIconName(int paintId, int pieceId)
    {
        return string.Format("icon_paint_{0:00}_{1:00}", paintId, pieceId);
    }

    /// <summary>
    /// 絵のピースが属する絵の、手に入る絵の一覧での位置 (なければ -1)
    /// </summary>
    public static int GamePaintIndex(int pieceId)
    {
        var piece = GameDb.TableExists<PaintPieceData>() ? GameDb.From<PaintPieceData>().Get(pieceId) : null;
        if (piece == null || piece.PaintData == null)
        {
            return -1;
        }

        var paints = PaintModel.Instance.AvailablePaints;
        for (int i = 0; i < paints.Count; i++)
        {
            if (paints[i].Id == piece.PaintData.Id)
            {
                return i;
            }
        }
        return -1;
    }

    public static string EquipmentIconName(int id)
    {
        return "Textures/Equipment/" + id;
    }

    public static string FurnitureIconName(int id)
    {
        return "Textures/Furniture/" + id;
    }
}
