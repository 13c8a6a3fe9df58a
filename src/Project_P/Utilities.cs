/*
 * Static UI helpers: Resources paths and sprite names for avatar part atlases, item icon atlases,
 * skill icon colouring, list resizing, scaling, and small conversions such as hex colours and mail
 * URL escaping. The avatar path and sprite-name helpers pick a size variant from
 * LiveTexture.Instance.TexSize, so their results depend on that value at call time. A size of 128
 * selects the _ss assets, 256 the _s assets, and any other value the unsuffixed ones.
 * CreateAvatarAtlasList combines these path helpers with Resources.Load to gather one atlas per
 * avatar part. A rarity comparer and a small integer point type sit alongside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
/// <summary>
/// Project ナギ専用のユーティリティクラス
/// </summary>
public class Utilities
{
    // アイテム系のファイルパス経由で取得するものが多いので、
    // Resources.Loadとの相性を踏まえて、このクラスに定義しておく。
    public const string FaceAtlasFolder_ss = "Chara/NewAtlas_ss/Face_ss/";
    public const string HairAtlasFolder_ss = "Chara/NewAtlas_ss/Hair_ss/";
    public const string HatAtlasFolder_ss = "Chara/NewAtlas_ss/Hat_ss/";
    public const string BodyTopAtlasFolder_ss = "Chara/NewAtlas_ss/BodyTop_ss/";
    public const string BodyBottomAtlasFolder_ss = "Chara/NewAtlas_ss/BodyBottom_ss/";
    public const string BaseCharaAtlas_ss = "Chara/NewAtlas_ss/BaseCharaAtlas_ss/Base_ss";

    public const string FaceAtlasFolder_s = "Chara/NewAtlas_s/Face_s/";
    public const string HairAtlasFolder_s = "Chara/NewAtlas_s/Hair_s/";
    public const string HatAtlasFolder_s = "Chara/NewAtlas_s/Hat_s/";
    public const string BodyTopAtlasFolder_s = "Chara/NewAtlas_s/BodyTop_s/";
    public const string BodyBottomAtlasFolder_s = "Chara/NewAtlas_s/BodyBottom_s/";
    public const string BaseCharaAtlas_s = "Chara/NewAtlas_s/BaseCharaAtlas_s/Base_s";
    /// <summary>
    /// Channel values in the 0–255 range are divided by 255 to get Unity's 0–1 range; the array is
    /// static and public, so every reader shares the same instance.
    /// </summary>
    public static Color[] PresetColor = {
        new Color (230/255.0f, 12/255.0f, 14/255.0f), new Color (24/255.0f, 168/255.0f, 243/255.0f),
        new Color (204/255.0f, 34/255.0f, 209/255.0f), new Color (153/255.0f, 226/255.0f, 13/255.0f)        
    };
    public const string CharaEmotionAtlas_s = "Chara/NewAtlas_s/Emotion_s/CharaEmotionAtlas";
    /// <summary>
    /// Parses a six-digit hex colour, optionally prefixed with '#', two characters per channel in
    /// red, green, blue order; for example, "#FF8000" gives bytes 255, 128, 0 and Color(1, 0.502,
    /// 0). Alpha stays at Color's default of 1. An empty string throws at hex[0], and fewer than
    /// six digits make Substring throw.
    /// </summary>
    public static Color HexStringToColor(string hex)
    {
        if (hex[0].Equals('#'))
        {
            hex = hex.Substring(1);
        }

        byte[] colorBytes = new byte[3];
        for (int i = 0; i < 3; i++)
        {
            colorBytes[i] = System.Convert.ToByte(hex.Substring(i * 2, 2), 16);
        }
        return new Color(colorBytes[0] / 255f, colorBytes[1] / 255f, colorBytes[2] / 255f);
    }
    /// <summary>
    /// アニメーションの停止
    /// </summary>
    /// <param name="anim"></param>
    /// <param name="animName"></param>
    public static void StopAnimation(Animation anim, string animName)
    {
        // Rewinds to time 0 and samples before stopping, so the object is left in the clip's
        // first-frame pose rather than wherever it was when stopped. An unknown clip name throws,
        // because the indexer then returns null.
        anim[animName].time = 0;
        anim.Sample();
        anim.Stop(animName);
    }

    /// <summary>
    /// オブジェクトの複製
    /// </summary>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public static GameObject Instantiate(GameObject prefab)
    {
        // Places the copy at the world origin with identity rotation and no parent.
        GameObject _GO = (GameObject)MonoBehaviour.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        return _GO;
    }

    /// <summary>
    /// オブジェクトの生成、サイズ変更を強制
    /// </summary>
    /// <remarks>
    /// 親子関係を設定すると、なぜかサイズが変わっていしまうケースの回避策。
    /// </remarks>
    public static GameObject Instantiate(GameObject prefab, Transform parent)
    {
        // Setting transform.parent keeps the world transform, which can change local values.
        // Resetting localPosition and localScale afterwards puts the copy at the parent's origin
        // at unit scale; rotation is left as is.
        GameObject _GO = GameObject.Instantiate(prefab) as GameObject;
        _GO.transform.parent = parent;
        _GO.transform.localPosition = Vector3.zero;
        _GO.transform.localScale = Vector3.one;
        return _GO;
    }

    /// <summary>
    /// GameObjectの名前を生成
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public static string GetObjectName(params int[] param)
    {
        // Appends each number followed by an underscore, including after the last one; for
        // example, (3, 12) gives "3_12_", and no arguments give an empty string.
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < param.Length; ++i)
        {
            builder.Append(param[i]);
            builder.Append("_");
        }
        return builder.ToString();
    }

    /// <summary>
    /// 指定したGameObjectのスケール値を設定
    /// </summary>
    /// <param name="obj">GameObject</param>
    /// <param name="scale">スケール値</param>
    public static void SetScale(GameObject obj, float scale)
    {
        // Only x and y are set; z keeps its current value.
        Vector3 objScale = obj.transform.localScale;
        objScale.x = scale;
        objScale.y = scale;
        obj.transform.localScale = objScale;
    }

    /// <summary>
    /// お宝アイテム用UIアトラスのファイル・パス
    /// </summary>
    /// <param name="paintId">お絵かきID</param>
    /// <returns>お絵かきお宝のアトラスのファイル・パス</returns>
    public static string GetPaintPieceIconAtlas (int paintId)
    {
        // Every id below 10, negatives included, gets the same atlas path; any other id gets null.
        if (paintId < 10)
            return "GameItems/Pieces/PieceAtlas";
        else
            return null;
    }

    /// <summary>
    /// GameItemMode別の画像
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetGameItemIconAtlas(Solnelix.Models.GameItemType type)
    {
        // All listed types map to the same atlas path. Any other type, such as PaintPiece or
        // YCoupon, returns null.
        switch (type)
        {
            case Solnelix.Models.GameItemType.Coin:
                return "GameItems/Items/GameItemAtlas";
            case Solnelix.Models.GameItemType.Diamond:
                return "GameItems/Items/GameItemAtlas";
            case Solnelix.Models.GameItemType.FriendPoint:
                return "GameItems/Items/GameItemAtlas";
            case Solnelix.Models.GameItemType.CraftMaterial:
                return "GameItems/Items/GameItemAtlas";
            case Solnelix.Models.GameItemType.EvolutionMaterial:
                return "GameItems/Items/GameItemAtlas";
            case Solnelix.Models.GameItemType.SkillRecovertyItem:
                return "GameItems/Items/GameItemAtlas";
            case Solnelix.Models.GameItemType.StaminaRecoveryItem:
                return "GameItems/Items/GameItemAtlas";
            case Solnelix.Models.GameItemType.EquipmentCapacity:
                return "GameItems/Items/GameItemAtlas";
            case Solnelix.Models.GameItemType.RoomItemCapacity:
                return "GameItems/Items/GameItemAtlas";
        }
        return null;
	}

    /// <summary>
    /// UIアトラスのファイル・パス(主にアバターの表情とかの新規追加要素用)
    /// </summary>
    /// <param name="id">アバターのアイテムのアイテムID</param>
    /// <returns>アバターのパーツを構成するUIアトラスのファイル・パス</returns>
    public static string GetAvatarPartAtlasById(int id)
    {
        // Integer division drops the last four digits to get the category base. For example,
        // 315023 / 10000 = 31, and 31 × 10000 = 310000, which routes to the body path; a base
        // matching no case returns null.
        int itemBase = id / 10000 * 10000;
        switch (itemBase)
        {
            case 310000:
                return GetBodyEquipmentPath(id);

            case 410000:
                return GetFootEquipmentPath(id);

            case 210000:
                return GetHeadEquipmentPath(id);

            case 660000: 
                return GetFacePath(id);

            case 550000: 
                return GetHairPath(id);
        }
        return null;
    }

    /// <summary>
    /// 装備アイコンのスプライト名
    /// </summary>
    /// <param name="id">アバターのアイテムのアイテムID</param>
    /// <returns>アイコンのスプライト名</returns>
    public static string GetEquipmentIconSpriteName(int id)
    {
        // Format D4 pads to at least four digits: 7 gives "icon_0007", while 12345 stays
        // "icon_12345".
        string spriteName = "icon_" + id.ToString("D" + 4);
        return spriteName;
    }


    /// <summary>
    /// アバターのアタッチに必要なAtlasリストを生成する。
    /// </summary>
    /// <returns>Atlasリスト</returns>
    public static List<UIAtlas> CreateAvatarAtlasList(int faceId, int hairId, int topBodyId, int bottomBodyId, int hatId)
    {
        Debug.Log("faceId = " + faceId +
                  ", hairId = " + hairId +
                  ", topBodyId = " + topBodyId +
                  ", bottomBodyId = " + bottomBodyId +
                  ", hatId = " + hatId);
        // Atlases are added in a fixed order: base, face, hair, body top, body bottom, then hat. A
        // face, hair or body atlas that fails to load is logged and left out, so later entries
        // shift down.
        List<UIAtlas> atlasList = new List<UIAtlas>();
        string path;

        //Base
        {
            // The base atlas comes from AvatarPartsLoader by enum name rather than from Resources.
            string name = AvatarPartsLoader.AtlasName.Base.ToString();
            atlasList.Add(AvatarPartsLoader.Instance.GetAtlas(name));
        }

        //Face(顔) (Emotion_Normal)
        {
            path = GetFacePath(faceId);
            UIAtlas faceAtlas = Resources.Load<UIAtlas>(path);
            if (faceAtlas != null)
            {
                atlasList.Add(faceAtlas);
            }
            else
            {
                Debug.Log("Cannot load atlas: " + path);
            }
        }

        //Hair(髪)
        {
            path = GetHairPath(hairId);
            UIAtlas hairAtlas = Resources.Load<UIAtlas>(path);
            if (hairAtlas != null)
            {
                atlasList.Add(hairAtlas);
            }
            else
            {
                Debug.Log("Cannot load atlas: " + path);
            }
        }

        //BodyTop(体装備-上)
        {
            path = GetBodyEquipmentPath(topBodyId);
            UIAtlas bodyAtlas = Resources.Load<UIAtlas>(path);
            if (bodyAtlas != null)
            {
                atlasList.Add(bodyAtlas);
            }
            else
            {
                Debug.Log("Cannot load atlas: " + path);
            }
        }

        //BodyBottom(体装備-下)
        {
            path = GetFootEquipmentPath(bottomBodyId);
            UIAtlas bootAtlas = Resources.Load<UIAtlas>(path);
            if (bootAtlas != null)
            {
                atlasList.Add(bootAtlas);
            }
            else
            {
                Debug.Log("Cannot load atlas: " + path);
            }
        }

        //Hat(帽子)
        if (hatId != 0)
        {
            // Only loaded when hatId is not 0; otherwise the list ends after the body parts.
            path = GetHeadEquipmentPath(hatId);
            atlasList.Add(Resources.Load<UIAtlas>(path));
        }
        return atlasList;
    }

    #region アバターパーツ関連
    /// <summary>
    /// サイズ情報抜いたAtlas名でも加える
    /// </summary>
    /// <param name="name"></param>
    public static string AddSizeSuffix(string name)
    {
        // Adds the same size suffix the path helpers use: 128 gives "_ss", 256 gives "_s", and any
        // other size leaves the name unchanged. For example, "f_12" at size 256 becomes "f_12_s".
        if (LiveTexture.Instance.TexSize == 128)
        {
            name += "_ss";
        }
        else if (LiveTexture.Instance.TexSize == 256)
        {
            name += "_s";
        }
        return name;
    }
    /// <summary>
    /// Starts from the unsuffixed folder and overrides it for sizes 128 and 256; for example, id
    /// 660001 at size 128 gives "Chara/NewAtlas_ss/Face_ss/660001_ss". The other part-path helpers
    /// follow the same pattern with their own folders.
    /// </summary>
    public static string GetFacePath(int id)
    {
        string localId = id.ToString();
        string path = "Chara/NewAtlas/Face/" + localId;
        if (LiveTexture.Instance.TexSize == 128)
        {
            path = FaceAtlasFolder_ss + localId + "_ss";
        }
        else if (LiveTexture.Instance.TexSize == 256)
        {
            path = FaceAtlasFolder_s + localId + "_s";
        }
        return path;
    }

    public static string GetHairPath(int id)
    {
        string localId = id.ToString();
        string path = "Chara/NewAtlas/Hair/" + localId;
        if (LiveTexture.Instance.TexSize == 128)
        {
            path = HairAtlasFolder_ss + localId + "_ss";
        }
        else if (LiveTexture.Instance.TexSize == 256)
        {
            path = HairAtlasFolder_s + localId + "_s";
        }
        return path;
    }

    public static string GetHeadEquipmentPath(int id)
    {
        string localId = id.ToString();
        string path = "Chara/NewAtlas/Hat/" + localId;
        if (LiveTexture.Instance.TexSize == 128)
        {
            path = HatAtlasFolder_ss + localId + "_ss";
        }
        else if (LiveTexture.Instance.TexSize == 256)
        {
            path = HatAtlasFolder_s + localId + "_s";
        }
        return path;
    }

    /// <summary>
    /// Upper-body path; GetAvatarPartAtlasById routes the 310000 base here, and
    /// CreateAvatarAtlasList uses it for the top.
    /// </summary>
    public static string GetBodyEquipmentPath(int id)
    {
        string localId = id.ToString();
        string path = "Chara/NewAtlas/BodyTop/" + localId;
        if (LiveTexture.Instance.TexSize == 128)
        {
            path = BodyTopAtlasFolder_ss + localId + "_ss";
        }
        else if (LiveTexture.Instance.TexSize == 256)
        {
            path = BodyTopAtlasFolder_s + localId + "_s";
        }
        return path;
    }

    /// <summary>
    /// Uses the BodyBottom folders; CreateAvatarAtlasList uses it for the lower-body part.
    /// </summary>
    public static string GetFootEquipmentPath(int id)
    {
        string localId = id.ToString();
        string path = "Chara/NewAtlas/BodyBottom/" + localId;
        if (LiveTexture.Instance.TexSize == 128)
        {
            path = BodyBottomAtlasFolder_ss + localId + "_ss";
        }
        else if (LiveTexture.Instance.TexSize == 256)
        {
            path = BodyBottomAtlasFolder_s + localId + "_s";
        }
        return path;
    }

    #endregion

    #region スプライト名
    /// <summary>
    /// Each sprite-name helper prefixes the id and adds the size suffix, so names line up with the
    /// atlas the path helpers pick under the same TexSize; for example, id 5 at size 128 gives
    /// "f_5_ss".
    /// </summary>
    public static string GetFaceSpriteName(int id)
    {
        string spriteName = "f_" + id;
        return AddSizeSuffix(spriteName);
    }

    public static string GetBackHairSpriteName(int id)
    {
        string spriteName = "backhair_" + id;
        return AddSizeSuffix(spriteName);
    }

    public static string GetFrontHairSpriteName(int id)
    {
        string spriteName = "fronthair_" + id;
        return AddSizeSuffix(spriteName);
    }

    public static string GetFrontCapSpriteName(int id)
    {
        string spriteName = "frontcap_" + id;
        return AddSizeSuffix(spriteName);
    }


    public static string GetBackCapSpriteName(int id)
    {
        string spriteName = "backcap_" + id;
        return AddSizeSuffix(spriteName);
    }

    public static string GetBodySpriteName(int id)
    {
        string spriteName = "upperbody_" + id;
        return AddSizeSuffix(spriteName);
    }

    public static string GetBackBodySpriteName(int id)
    {
        string spriteName = "backbody_" + id;
        return AddSizeSuffix(spriteName);
    }

    public static string GetArmSpriteName(int id)
    {
        string spriteName = "arm_" + id;
        return AddSizeSuffix(spriteName);
    }

    public static string GetPantSpriteName(int id)
    {
        string spriteName = "lowerbody_" + id;
        return AddSizeSuffix(spriteName);
    }

    public static string GetLegSpriteName(int id)
    {
        string spriteName = "leg_" + id;
        return AddSizeSuffix(spriteName);
    }
    #endregion

    /// <summary>
    /// アイテムカードのスキル表示のリサイズを実行する
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="currentList"></param>
    /// <param name="newQuantity"></param>
    /// <param name="parent"></param>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public static int ResizeList<T>(List<T> currentList, int newQuantity, GameObject parent, GameObject prefab)
         where T : MonoBehaviour
    {
        // Positive when items must be added, negative when some must be hidden, zero when the
        // count already matches; this value is also returned.
        int changeQuantity = newQuantity - currentList.Count;

        if (changeQuantity > 0)
        {
            // 例えば、[0, 1] を [0, 1, 2, 3] にするためには、[2, 3]を元にして追加する必要がある。
            for (int i = 0; i < currentList.Count; ++i)
            {
                // Existing items are reactivated first in case an earlier shrink hid them, then
                // only the shortfall is created under parent; for example, 2 items to 4 shows both
                // and adds 2. If the prefab lacks a T component, GetComponent yields null and that
                // null is stored.
                currentList[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < changeQuantity; ++i)
            {
                GameObject obj = NGUITools.AddChild(parent, prefab);
                T item = obj.GetComponent<T>();
                currentList.Add(item);
            }
        }
        else if (changeQuantity < 0)
        {
            // 例えば、[0, 1, 2, 3] を [0, 1] にするためには、[2, 3] を非表示にする必要がある。
            for (int i = 0; i < currentList.Count; ++i)
            {
                // Items are hidden, not destroyed, so the list keeps its length and a later call
                // reuses them. For example, 4 items to 2 leaves indexes 0 and 1 active and 2 and 3
                // hidden; a later call for 3 takes this branch again and shows index 2.
                currentList[i].gameObject.SetActive(i < newQuantity);
            }
        }
        else
        {
            // 例えば、 [0, 1, 2, 3] を [0, 1, 2, 3] にするためには、Activeのものはそのまま、
            // 非activeのものはActiveにする必要がある。
            for (int i = 0; i < currentList.Count; ++i)
            {
                // An equal count still activates every item, so ones hidden earlier reappear.
                currentList[i].gameObject.SetActive(true);
            }
        }
        return changeQuantity;
    }

    /// <summary>
    /// スキルカードであるか
    /// パッシブスキル扱いであるか
    /// </summary>
    /// <param name="effectType"></param>
    /// <returns></returns>
    public static bool IsPassiveSkill(Solnelix.Models.SkillEffectType effectType)
    {
        // Returns true only for the listed effect types; any other value is treated as not
        // passive.
        switch (effectType)
        {
            case Solnelix.Models.SkillEffectType.BINGO_COIN_UP:
            case Solnelix.Models.SkillEffectType.BINGO_ATTACK_UP:
            case Solnelix.Models.SkillEffectType.BINGO_X0:
            case Solnelix.Models.SkillEffectType.BINGO_ANTI_XRAY:
            case Solnelix.Models.SkillEffectType.BINGO_START_XRAY:
            case Solnelix.Models.SkillEffectType.BINGO_X1:
            case Solnelix.Models.SkillEffectType.YOKAI_SCORE_UP:
            case Solnelix.Models.SkillEffectType.YOKAI_DELETE_SCORE_UP:
            case Solnelix.Models.SkillEffectType.YOKAI_BLOCK_POP_UP:
            case Solnelix.Models.SkillEffectType.YOKAI_TIME_LIMIT_UP:
            case Solnelix.Models.SkillEffectType.SLOT_Coin:
            case Solnelix.Models.SkillEffectType.SLOT_Time:
            case Solnelix.Models.SkillEffectType.TRUCK_Coin:
            case Solnelix.Models.SkillEffectType.TRUCK_Time:
            case Solnelix.Models.SkillEffectType.WORD_Coin:
            case Solnelix.Models.SkillEffectType.WORD_Time:
            case Solnelix.Models.SkillEffectType.DAIFUGO_COIN_UP:
            case Solnelix.Models.SkillEffectType.DAIFUGO_ATTACK_UP:
            case Solnelix.Models.SkillEffectType.DAIFUGO_ANTI_XRAY:
            case Solnelix.Models.SkillEffectType.DAIFUGO_COMBO_UP:
            case Solnelix.Models.SkillEffectType.PACMAN_SPEED:
            case Solnelix.Models.SkillEffectType.PACMAN_TIME:
                return true;
        }
        return false;
    }

    /// <summary>
    /// 装備品の更新値を設定する
    /// </summary>
    /// <param name="levelLabel">レベルラベル</param>
    /// <param name="equipment">装備データ</param>
    public static void SetEquipmentLevel(UILabel levelLabel, Solnelix.Models.Equipment equipment)
    {
        // Shows MAX only at exactly the data's maximum level; any other level shows the number.
        levelLabel.text = (equipment.Level == equipment.Data.MaxLevel) ? "MAX" : equipment.Level.ToString();
    }

    /// <summary>
    /// ギフトアイテムのアイコンを設定する。
    /// なお、装備品のみ設定しない。
    /// </summary>
    /// <param name="giftIcon">ギフトのアイコン画像</param>
    /// <param name="type">ギフトの種別</param>
    /// <param name="itemData">ギフトを取得する。</param>
    public static void SetGiftIconExceptEquipment(UISprite giftIcon, Solnelix.Models.GameItemType type, object itemData)
    {
        //ギフトを描画
        //ギフト－アイテムを取得する上限は装備品のみなので、個別に処理を行う。
        if (type == Solnelix.Models.GameItemType.Coin)
        {
            // Each branch sets the atlas and sprite name for one gift type; a type not listed,
            // such as equipment, leaves the sprite untouched.
            giftIcon.atlas = GlobalUIController.Instance.GetAtlas(
                Utilities.GetGameItemIconAtlas(Solnelix.Models.GameItemType.Coin));
            giftIcon.spriteName = "_icon_item_game_coin";
        }
        else if (type == Solnelix.Models.GameItemType.Diamond)
        {
            giftIcon.atlas = GlobalUIController.Instance.GetAtlas(
                Utilities.GetGameItemIconAtlas(Solnelix.Models.GameItemType.Diamond));
            giftIcon.spriteName = "_icon_item_game_dia";
        }
        else if (type == Solnelix.Models.GameItemType.FriendPoint)
        {
            giftIcon.atlas = GlobalUIController.Instance.GetAtlas(
                Utilities.GetGameItemIconAtlas(Solnelix.Models.GameItemType.FriendPoint));
            giftIcon.spriteName = "icon_waipoint";
        }
        else if (type == Solnelix.Models.GameItemType.PaintPiece)
        {
            // itemData must be the data object matching the type, because an as cast to a
            // different type yields null and the member access after it then throws.
            Solnelix.Models.PaintPieceData paintItem = itemData as Solnelix.Models.PaintPieceData;
            int paintId = paintItem.PaintData.Id;

            // The atlas is chosen by the piece's own id, while the sprite name combines the paint
            // id and the piece id.
            giftIcon.atlas = PieceController.GetAtlas(paintItem.Id);
            giftIcon.spriteName = Define.GamePaintPieceIconName(paintId, paintItem.Id);
        }
        else if (type == Solnelix.Models.GameItemType.EvolutionMaterial)
        {
            Solnelix.Models.EvolutionMaterialData material = itemData as Solnelix.Models.EvolutionMaterialData;
            giftIcon.atlas = GlobalUIController.Instance.GetAtlas(
                Utilities.GetGameItemIconAtlas(Solnelix.Models.GameItemType.EvolutionMaterial));
            giftIcon.spriteName = Define.GameItemEvolutionIconName(material.Id);
        }
        else if (type == Solnelix.Models.GameItemType.CraftMaterial)
        {
            Solnelix.Models.CraftMaterialData material = itemData as Solnelix.Models.CraftMaterialData;

            giftIcon.atlas = GlobalUIController.Instance.GetAtlas(
                Utilities.GetGameItemIconAtlas(Solnelix.Models.GameItemType.CraftMaterial));
            giftIcon.spriteName = Define.GameItemPowerupIconName(material.Id);
        }
        else if (type == Solnelix.Models.GameItemType.SkillRecovertyItem)
        {
            giftIcon.atlas = GlobalUIController.Instance.GetAtlas(
                Utilities.GetGameItemIconAtlas(Solnelix.Models.GameItemType.SkillRecovertyItem));
            giftIcon.spriteName = "icon_item_game_02";
        }
        else if (type == Solnelix.Models.GameItemType.StaminaRecoveryItem)
        {
            giftIcon.atlas = GlobalUIController.Instance.GetAtlas(
                Utilities.GetGameItemIconAtlas(Solnelix.Models.GameItemType.StaminaRecoveryItem));
            giftIcon.spriteName = "icon_item_game_01";
        }
        else if (type == Solnelix.Models.GameItemType.YCoupon)
        {
            giftIcon.atlas = GlobalUIController.Instance.GetAtlas("GameItems/Items/GameItemAtlas");
            giftIcon.spriteName = "icon_coupon";
        }
    }

    /// <summary>
    /// スキルのアイコン画像を設定する
    /// </summary>
    /// <param name="skillIconSprite"></param>
    /// <param name="skillData"></param>
    public static void SetSkillIcon(UISprite skillIconSprite, UISprite skillIconBg, Solnelix.Models.SkillData skillData)
    {
        // スキルアイコンの設定
        if (skillIconSprite != null && skillData.IconName != string.Empty)
            skillIconSprite.spriteName = "btn_skill_" + skillData.IconName;

        // サーバーから飛んでくる iconName の値と共に色を決める
        switch (skillData.IconName)
        {
            //HP回復 
            case "recovery":
                // Background colour is chosen by icon-name group, and any unlisted name, including
                // an empty one, takes the default case. skillIconBg must be non-null, because
                // every path assigns its colour.
                skillIconBg.color = Utilities.HexStringToColor("70b616");
                break;
            //攻撃
            case "coin_bonus":
            case "time_plus":
            case "wild":
            case "bonus_up":
            case "wild_up":
            case "damage_up":
            case "visualize_guard":
            case "visualize_start":
            case "random_one":
            case "pacman_speed":
            case "pacman_time":
                skillIconBg.color = Utilities.HexStringToColor("18a8f3");
                break;

            //解答系
            case "choices_erase":
            case "auto_answer":
            case "choices_shuffle":
            case "change_plus":
            case "gun_damage_up":
            case "11back":
            case "revolution":
            case "number_change":
            case "damage_double":
                skillIconBg.color = Utilities.HexStringToColor("e1892a");
                break;
            //残念系
            case "quiz_up":
            case "quiz_down":
            case "visualize":
            case "tiedmark":
            case "defense":
            case "pacman_slow":
            case "pacman_point":
            case "pacman_power":
                skillIconBg.color = Utilities.HexStringToColor("e21a1a");
                break;
            default:
                skillIconBg.color = Utilities.HexStringToColor("888888");
                break;
        }
    }

    /// <summary>
    /// 現在のチームメンバーの並び順を保持する
    /// </summary>
    public static void CopyLastTeamIndex ()
    {
        // Rebuilds the shared dictionary in place, mapping player id to team position, so other
        // holders of the same instance see the new order. For example, members with ids 40 and 7
        // give {40:0, 7:1}; a repeated player id would make Add throw.
        Dictionary<int, int> dictionary = SystemManager.Instance.LastTeamIndex;
        dictionary.Clear();

        var members = Solnelix.Models.MissionModel.Instance.CurrentTeam.Members;

        for (int i = 0; i < members.Count; ++i)
        {
            dictionary.Add(members[i].PlayerInfo.Id, i);
        }
    }

    /// <summary>
    /// ファイルのパスからアトラス名を取得する
    /// </summary>
    /// <param name="path">アトラスが保管されている場所のファイルパス</param>
    /// <returns>アトラス名</returns>
    public static string GetAtlasName(string path)
    {
        // Returns the text after the last slash, or the whole path if it has none; for example,
        // "GameItems/Items/GameItemAtlas" gives "GameItemAtlas". A trailing slash yields an empty
        // string.
        if (path == null) return string.Empty;
        string[] split = path.Split('/');
        int index = split.Length - 1;
        return (split[index]);
    }

    /// <summary>
    /// PlayerFaceButton大中小の実装。
    /// カウントを数えて、大中小を決定して、ぱねるまたはグリッドに設定されているLocalScaleを返却する。
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public static Vector3 GetNumberDependingScale(int count)
    {
        // 3段階
        Vector3[] scale = new Vector3[]
        {
            new Vector3 (1f,1f,1f),
            new Vector3(0.8f,0.8f,0.8f),
            new Vector3(0.6f,0.6f,0.6f)
        };
        // A count of 4 selects 0.8 and 5 or more selects 0.6; any count up to 3, zero and
        // negatives included, keeps full scale.
        int index = 0;
        if (count >= 5)
        {
            index = 2;
        }
        else if (count == 4)
        {
            index = 1;
        }
        return scale[index];
    }

    /// <summary>
    /// テキストをクリップボードに入れます
    /// </summary>
    /// <param name="text">クリップボードに入れる文字列</param>
	public static void CopyToClipboard(string text)
	{
		Debug.Log("Copy to : " + text);
		// Logs the text, then hands it to FriendInvitationUtil.SetClipboard.
		FriendInvitationUtil.SetClipboard (text);
	}

    /// <summary>
    /// メール作成画面を開きます。
    /// </summary>
    /// <param name="email">宛先</param>
    /// <param name="sub">件名</param>
    /// <param name="text">本文</param>
	public static void CreateMail(string email, string sub, string text)
	{
		string subject = MyEscapeURL(sub);
		string body = MyEscapeURL(text);
		// Only subject and body are escaped; the address is inserted as given.
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

    /// <summary>
    /// URLエンコードを行います。
    /// </summary>
    /// <param name="url">エンコード対象のURL</param>
    /// <returns>エンコードされたURL</returns>
	public static string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
/// <summary>
/// 装備のレア度順でソートを行っている。
/// </summary>
public class EquipmentLevelComparer : IComparer<Solnelix.Models.EquipmentData>
{
    public int Compare(Solnelix.Models.EquipmentData x, Solnelix.Models.EquipmentData y)
    {
        // Subtracting rarities sorts in ascending order, lower rarity first; equal rarities return
        // 0, so their relative order depends on the sort used.
        return x.Rarity - y.Rarity;
    }
}
/// <summary>
/// 二次元座標クラス
/// </summary>
public class Point2 
{
    public int x;
    public int y;
	
	public Point2 (int x , int y)
    {
        this.x = x;
        this.y = y;
    }
}
