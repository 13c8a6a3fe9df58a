/*
 * Supplies the app's user-facing text. Each text property or method maps one fixed key to a string
 * held by a single Beltelio.StringResources instance stored in _sr. Properties go through Get for
 * text with no slots. Methods go through Format and pass their parameters in declared order for
 * text with slots. Both helpers turn every literal backslash-n pair in the result into a real line
 * break. Initialize has to run before any text member is read, and nothing is cached between
 * reads.
 */
using UnityEngine;
using Beltelio;


namespace Solnelix
{
/// <summary>
/// Static and internal, so any code in this assembly can read the text without an instance. All
/// state lives in the one static field below, so every member reads from the same resource set.
/// </summary>
internal static class SR
{
    /// <summary>
    /// Null until Initialize assigns it. Get and Format dereference it with no check, so reading
    /// any text member before Initialize throws a NullReferenceException rather than returning an
    /// empty string. A later Initialize call replaces it, and the next read sees the new instance
    /// because no member keeps an earlier result.
    /// </summary>
    private static Beltelio.StringResources _sr;

    /// <summary>
    /// 公式サイト
    /// </summary>
    public static string WebSite {
        // Every getter in this class has this shape. It does a fresh lookup through Get on each
        // read and keeps no copy, so the string always comes from whichever resource set
        // Initialize created last.
        get { return Get("TXT_OFFICIAL_WEBSITE"); }
    }

    /// <summary>
    /// 通信不可時のエラー
    /// </summary>
    public static string InternetError {
        // Even text for a connection failure needs _sr. If the failure is reported before
        // Initialize has run, reading this property throws instead of yielding a message.
        get { return Get("TXT_INTERNET_ERROR_MSG"); }
    }

    /// <summary>
    /// 強制アップデート時メッセージ
    /// </summary>
    public static string ForceUpdateMsg(string storeName)
    {
        // storeName is the first and only format argument. Where it lands in the sentence is
        // decided by the resource text under the key, not here. Format replaces backslash-n after
        // filling the slots, so a backslash-n inside storeName would also become a line break.
        return Format("TXT_VERSION_UPDATE_MSG", storeName);
    }

    /// <summary>
    /// 強制アップデート時通信ボタン
    /// </summary>
    public static string ForceUpdateButton(string storeName)
    {
        // Takes the same single storeName argument as ForceUpdateMsg but reads a separate key. The
        // message and its button can name the same store yet be worded independently in the
        // resource.
        return Format("TXT_VERSION_UPDATE_BUTTON", storeName);
    }

    /// <summary>
    /// 共通OKボタン
    /// </summary>
    public static string OkButton  {
        // Shared label read by key. Changing the resource entry changes the text for every caller
        // that reads OkButton, with no code change.
        get { return Get("TXT_MISC_OK_BUTTON"); }
    }

    /// <summary>
    /// 共通キャンセルボタン
    /// </summary>
    public static string CancelButton  {
        // Counterpart of OkButton stored under its own key, so the two labels are edited
        // separately.
        get { return Get("TXT_MISC_CANCEL_BUTTON"); }
    }

    /// <summary>
    /// 共通「タイトルへ」ボタン
    /// </summary>
    public static string TitleButton {
        get { return Get("TXT_MISC_TITLE_BUTTON"); }
    }

    /// <summary>
    /// ハディ先生
    /// </summary>
    public static string TeacherHadi {
        // TeacherHadi, TeacherMichael and TeacherSteisy each read their own TXT_MISC_TEACHER_ key.
        // They take no arguments, so any name they show is fixed by the resource text.
        get { return Get("TXT_MISC_TEACHER_HADI"); }
    }

    /// <summary>
    /// マイケル先生
    /// </summary>
    public static string TeacherMichael {
        get { return Get("TXT_MISC_TEACHER_MICHAEL"); }
    }

    /// <summary>
    /// ステイシー先生
    /// </summary>
    public static string TeacherSteisy {
        get { return Get("TXT_MISC_TEACHER_STEISY"); }
    }

    /// <summary>
    /// ハディ先生テキスト
    /// </summary>
    public static string HadiClass {
        // The per-teacher class texts and the per-teacher messages are separate keys. HadiClass
        // and HadiMessage can therefore change independently even when shown together.
        get { return Get("TXT_MISC_HADI_CLASS"); }
    }

    /// <summary>
    /// 共通メッセージ
    /// </summary>
    public static string HadiMessage {
        get { return Get("TXT_HADI_MESSAGE"); }
    }

    /// <summary>
    /// マイケル先生テキスト
    /// </summary>
    public static string MattClass {
        get { return Get("TXT_MISC_MATT_CLASS"); }
    }

    /// <summary>
    /// 共通メッセージ
    /// </summary>
    public static string MichaelMessage {
        get { return Get("TXT_MICHAEL_MESSAGE"); }
    }

    /// <summary>
    /// ステイシー先生テキスト
    /// </summary>
    public static string SteisyClass {
        get { return Get("TXT_MISC_STEISY_CLASS"); }
    }

    /// <summary>
    /// 文字列入力チュートリアル用テキスト
    /// </summary>
    public static string MinigameInputCharacter {
        // The mini game getters from here down to MinigameQuestionCount read TXT_MINIGAME_ keys
        // with no arguments.
        get { return Get("TXT_MINIGAME_INPUT_CHARACTER"); }
    }

    /// <summary>
    /// クイズ種類展開通知
    /// </summary>
    public static string MinigameSelectQuizType {
        get { return Get("TXT_MINIGAME_SELECT_QUIZ_TYPE"); }
    }

    /// <summary>
    /// セルフ選択テキスト
    /// </summary>
    public static string MinigameSelfSelect {
        get { return Get("TXT_MINIGAME_SELF_SELECT"); }
    }

    /// <summary>
    /// セルフ選択テキスト（大富豪）
    /// </summary>
    public static string MinigameSelfSelect_DAIFUGO {
        // The property suffix and the key suffix differ here: _DAIFUGO reads the key ending in
        // _WESTERN. When editing the resource, search by the key shown, not by the property name.
        get { return Get("TXT_MINIGAME_SELF_SELECT_WESTERN"); }
    }

    /// <summary>
    /// セルフ選択テキスト
    /// </summary>
    public static string MinigameSelfSelect_BINGO {
        // Same pattern as the line above: _BINGO reads the key ending in _TACTICS.
        get { return Get("TXT_MINIGAME_SELF_SELECT_TACTICS"); }
    }

    /// <summary>
    /// フレンド選択画面表示文言
    /// </summary>
    public static string MinigameFriendSelect {
        get { return Get("TXT_MINIGAME_FRIEND_SELECT"); }
    }

    /// <summary>
    /// フレンド選択画面解答時テキスト
    /// </summary>
    public static string MinigameFriendAnswer {
        get { return Get("TXT_MINIGAME_FRIEND_ANSWER"); }
    }

    /// <summary>
    /// 残り時間カウントダウンテキスト
    /// </summary>
    public static string MinigameTimeCountdown {
        // Takes no argument, so no remaining-time number is filled in here. Apart from line
        // breaks, the resource text is returned as stored.
        get { return Get("TXT_MINIGAME_TIME_COUNTDOWN"); }
    }

    /// <summary>
    /// プレイ中の残り問題数案内テキスト
    /// </summary>
    public static string MinigameQuestionCount {
        // No count is passed, so the number of remaining questions is not placed into this text by
        // this class.
        get { return Get("TXT_MINIGAME_QUESTION_COUNT"); }
    }

    /// <summary>
    /// マッチング失敗時テキスト
    /// </summary>
    public static string MissionMatchingFail {
        get { return Get("TXT_MISSION_MATCHING_FAIL"); }
    }

    /// <summary>
    /// ミニゲームタイプ：対戦
    /// </summary>
    public static string MissionMiniGameTypeBattle {
        // The three mission type labels and the four mini game names below are separate plain
        // lookups. Nothing in this class links a type label to a game name.
        get { return Get("TXT_MISSION_MINI_GAME_TYPE_BATTLE"); }
    }

    /// <summary>
    /// ミニゲームタイプ：協力
    /// </summary>
    public static string MissionMiniGameTypeCooperation {
        get { return Get("TXT_MISSION_MINI_GAME_TYPE_COOPERATION"); }
    }

    /// <summary>
    /// ミニゲームタイプ：一人用
    /// </summary>
    public static string MissionMiniGameTypeSingle {
        get { return Get("TXT_MISSION_MINI_GAME_TYPE_SINGLE"); }
    }

    /// <summary>
    /// ミニゲーム名：魔法使いゲーム
    /// </summary>
    public static string MissionMiniGameNameMajigaru {
        get { return Get("TXT_MISSION_MINI_GAME_NAME_MAJIGARU"); }
    }

    /// <summary>
    /// ミニゲーム名：パックマンゲーム
    /// </summary>
    public static string MissionMiniGameNameTorokku {
        get { return Get("TXT_MISSION_MINI_GAME_NAME_TOROKKU"); }
    }

    /// <summary>
    /// ミニゲーム名：連鎖スロット
    /// </summary>
    public static string MissionMiniGameNameChainSurotto {
        get { return Get("TXT_MISSION_MINI_GAME_NAME_CHAINS_SUROTTO"); }
    }

    /// <summary>
    /// ミニゲーム名：大富豪
    /// </summary>
    public static string MissionMiniGameNameDaifugou {
        get { return Get("TXT_MISSION_MINI_GAME_NAME_DAIFUGOU"); }
    }

    /// <summary>
    /// エールボタンテキスト
    /// </summary>
    public static string yell {
        // The property name is lower-case yell while the key is named for a level detail button.
        // Callers reference it exactly as SR.yell.
        get { return Get("TXT_MISSION_LEVEL_DETAIL_BUTTON"); }
    }

    /// <summary>
    /// レベルアップ表示
    /// </summary>
    public static string MissionLevelUpPointNextTime(int point)
    {
        // point is an int boxed into the params array. How the number is rendered is decided by
        // the resource text and the formatter, not by this method.
        return Format("TXT_MISSION_LEVEL_UP_POINT_NEXT_TIME", point);
    }

    /// <summary>
    /// エール点単位
    /// </summary>
    public static string MissionScoreUnit {
        get { return Get("TXT_MISSION_SCORE_UNIT"); }
    }

    /// <summary>
    /// 授業中（ミニゲーム中）に送エールしたポップアップ
    /// </summary>
    public static string MissionPopupThankMsg(int num, int point)
    {
        // Two ints go in as num, then point. Swapping them at a call site compiles without
        // complaint because both are ints, and each number would land in the other's slot.
        return Format("TXT_MISSION_POPUP_GET_THANKS_MSG", num, point);
    }

    /// <summary>
    /// マジックワードトラックカードの空欄
    /// </summary>
    public static string MissionMagicwordBlank {
        get { return Get("TXT_MISSION_MAGICWORD_BLANK"); }
    }

    /// <summary>
    /// クリア方法共通
    /// </summary>
    public static string TruckQuizClearCondition {
        // TruckQuizClearCondition, SlotQuizClearCondition and WordQuizClearCondition share one
        // summary, but each reads its own quiz-specific key.
        get { return Get("TXT_TRUCK_CLEAR_CONDITION"); }
    }

    /// <summary>
    /// クリア方法共通
    /// </summary>
    public static string SlotQuizClearCondition {
        get { return Get("TXT_SLOT_CLEAR_CONDITION"); }
    }

    /// <summary>
    /// クリア方法共通
    /// </summary>
    public static string WordQuizClearCondition {
        get { return Get("TXT_WORD_CLEAR_CONDITION"); }
    }

    /// <summary>
    /// 施設が混雑しているとき
    /// </summary>
    public static string RankingErrorBusy {
        // The four RankingError getters and the four RankingRoomError getters further down cover
        // the same four cases. The Room family reads keys with an extra IINE segment, so each
        // family has its own wording.
        get { return Get("TXT_RANKING_POPUP_ERROR_BUSY"); }
    }

    /// <summary>
    /// 施設が空いているとき
    /// </summary>
    public static string RankingErrorNothing {
        get { return Get("TXT_RANKING_POPUP_ERROR_NOTHING"); }
    }

    /// <summary>
    /// 施設との接続が終了しているとき
    /// </summary>
    public static string RankingErrorEnd {
        get { return Get("TXT_RANKING_POPUP_ERROR_END"); }
    }

    /// <summary>
    /// その他のエラー
    /// </summary>
    public static string RankingErrorAnother {
        get { return Get("TXT_RANKING_POPUP_ERROR_ANTOHER"); }
    }

    /// <summary>
    /// 施設が混雑しているとき
    /// </summary>
    public static string RankingRoomErrorBusy {
        // First of the Room error family. It mirrors RankingErrorBusy but is stored under a
        // separate key.
        get { return Get("TXT_RANKING_IINE_POPUP_ERROR_BUSY"); }
    }

    /// <summary>
    /// 施設が空いているとき
    /// </summary>
    public static string RankingRoomErrorNothing {
        get { return Get("TXT_RANKING_IINE_POPUP_ERROR_NOTHING"); }
    }

    /// <summary>
    /// 施設との接続が終了しているとき
    /// </summary>
    public static string RankingRoomErrorEnd {
        get { return Get("TXT_RANKING_IINE_POPUP_ERROR_END"); }
    }

    /// <summary>
    /// その他のエラー
    /// </summary>
    public static string RankingRoomErrorAnother {
        get { return Get("TXT_RANKING_IINE_POPUP_ERROR_ANTOHER"); }
    }

    /// <summary>
    /// ハイスコアタブ
    /// </summary>
    public static string RankingTabHighScore {
        // Four tab labels, one key per ranking tab, each read with no arguments.
        get { return Get("TXT_RANKING_TAB_HIGHSCORE"); }
    }

    /// <summary>
    /// トータルスコアタブ
    /// </summary>
    public static string RankingTabTotalScore {
        get { return Get("TXT_RANKING_TAB_TOTALSCORE"); }
    }

    /// <summary>
    /// 月間ポイントタブ
    /// </summary>
    public static string RankingTabMonthlyPoint {
        get { return Get("TXT_RANKING_TAB_MONTHLYPOINT"); }
    }

    /// <summary>
    /// 優勝報酬タブ
    /// </summary>
    public static string RankingTabReward {
        get { return Get("TXT_RANKING_TAB_REWARD"); }
    }

    /// <summary>
    /// 自校ランキングボタン
    /// </summary>
    public static string RankingButtonOwn {
        // Three scope button labels in the same plain-lookup style as the tabs above.
        get { return Get("TXT_RANKING_BUTTON_OWN"); }
    }

    /// <summary>
    /// 全校ランキングボタン
    /// </summary>
    public static string RankingButtonAll {
        get { return Get("TXT_RANKING_BUTTON_ALL"); }
    }

    /// <summary>
    /// フレンドランキングボタン
    /// </summary>
    public static string RankingButtonFriend {
        get { return Get("TXT_RANKING_BUTTON_FRIEND"); }
    }

    /// <summary>
    /// エールエラー画面
    /// </summary>
    public static string RankingErrorTitle {
        // Error title read separately from the error bodies above. A popup needs one read for the
        // title and one for the body.
        get { return Get("TXT_RANKING_POPUP_ERROR_TITLE"); }
    }

    /// <summary>
    /// 出現確率対象アイテム表記の下
    /// </summary>
    public static string GachaPercentage {
        // Fixed text with no percentage slot. Any rate figures shown with it are not inserted by
        // this class.
        get { return Get("TXT_GACHA_PERCENTAGE"); }
    }

    /// <summary>
    /// ダイヤモンド購入QRコード
    /// </summary>
    public static string GachaBuyDiamond {
        get { return Get("TXT_GACHA_DIAMOND_BUY"); }
    }

    /// <summary>
    /// ガチャ実施期間
    /// </summary>
    public static string GachaPeriod(string start, string end)
    {
        // start and end arrive as strings, so they are formatted before they get here. This method
        // only places them, start in the first argument position and end in the second.
        return Format("TXT_GACHA_PERIOD", start, end);
    }

    /// <summary>
    /// ガチャ押下でアイテム所持制限で引けない時（クローゼットが一杯）
    /// </summary>
    public static string ClosetFullTitle {
        // ClosetFullTitle and ClosetFullMessage are separate title and body keys. Showing the
        // popup takes two reads.
        get { return Get("TXT_GACHA_CLOSET_FULL_TITLE"); }
    }

    /// <summary>
    /// ガチャ押下でアイテム所持制限で引けない時（クローゼットが一杯）
    /// </summary>
    public static string ClosetFullMessage {
        get { return Get("TXT_GACHA_CLOSET_FULL_MSG"); }
    }

    /// <summary>
    /// ガチャ押下でアイテム所持制限で引けない時（クローゼットで一個か二個）
    /// </summary>
    public static string ClosetOverMessage1 {
        // ClosetOverMessage1 and ClosetOverMessage2 are two separate texts fetched one at a time.
        // This class never joins them.
        get { return Get("TXT_GACHA_CLOSET_OVER_MSG_1"); }
    }

    /// <summary>
    /// ガチャ押下でアイテム所持制限で引けない時（クローゼットで一個か二個）
    /// </summary>
    public static string ClosetOverMessage2 {
        get { return Get("TXT_GACHA_CLOSET_OVER_MSG_2"); }
    }

    /// <summary>
    /// ガチャ押下でアイテム所持制限で引けない時（スタイルを勧める）
    /// </summary>
    public static string ClosetInviteMessage {
        get { return Get("TXT_GACHA_CLOSET_INVITE_MSG"); }
    }

    /// <summary>
    /// ダイヤ所持数が足りない状態（ガチャ共通）
    /// </summary>
    public static string NotEnoughDiamond {
        // Fixed message with no amount, so how many diamonds are missing is not part of this text.
        get { return Get("TXT_GACHA_DIAMOND_NOT_ENOUGH"); }
    }

    /// <summary>
    /// ダイヤ価格品総称
    /// </summary>
    public static string ItemInDiamondPrice {
        // ItemInDiamondPrice and ItemInFriendPtPrice are fixed currency labels. Neither has a slot
        // for a price.
        get { return Get("TXT_GACHA_DIAMOND_PRICE"); }
    }

    /// <summary>
    /// フレンドPT価格品総称
    /// </summary>
    public static string ItemInFriendPtPrice {
        get { return Get("TXT_GACHA_FRIENDPT_PRICE"); }
    }

    /// <summary>
    /// プレイヤーのダイヤ所持数が足りない
    /// </summary>
    public static string PlayerDiamondNotEnough {
        // The four Player*Enough labels take no balance. Choosing between the enough and
        // not-enough wording happens outside this class.
        get { return Get("TXT_GACHA_CUR_DIAMOND_NOT_ENOUGH"); }
    }

    /// <summary>
    /// プレイヤーのダイヤ所持数が足りる
    /// </summary>
    public static string PlayerDiamondEnough {
        get { return Get("TXT_GACHA_CUR_DIAMOND_ENOUGH"); }
    }

    /// <summary>
    /// プレイヤーのフレンドPT所持数が足りる
    /// </summary>
    public static string PlayerFriendPtEnough {
        get { return Get("TXT_GACHA_CUR_FRIENDPT_ENOUGH"); }
    }

    /// <summary>
    /// プレイヤーのコイン所持数が足りる
    /// </summary>
    public static string PlayerCoinEnough {
        get { return Get("TXT_GACHA_CUR_FRIENDPT_ENOUGH"); }
    }

    /// <summary>
    /// セットガチャ
    /// </summary>
    public static string SetGachaTitle {
        // Gacha titles and descriptions come in matching pairs. SetGacha, PartGacha, FriendGacha
        // and ContinuousFriendGacha each have a title getter here and a description getter further
        // down.
        get { return Get("TXT_GACHA_SET_GACHA_TITLE"); }
    }

    /// <summary>
    /// パーツガチャ
    /// </summary>
    public static string PartGachaTitle {
        get { return Get("TXT_GACHA_PART_GACHA_TITLE"); }
    }

    /// <summary>
    /// フレンドガチャ
    /// </summary>
    public static string FriendGachaTitle {
        get { return Get("TXT_GACHA_FRIEND_GACHA_TITLE"); }
    }

    /// <summary>
    /// フレンドガチャ連続引き
    /// </summary>
    public static string ContinuousFriendGachaTitle {
        get { return Get("TXT_GACHA_C_FRIEND_GACHA_TITLE"); }
    }

    /// <summary>
    /// セットガチャ説明
    /// </summary>
    public static string SetGachaDesc {
        // First of the four descriptions matching the titles above, in the same order.
        get { return Get("TXT_GACHA_SET_GACHA_DESC"); }
    }

    /// <summary>
    /// パーツガチャ説明
    /// </summary>
    public static string PartGachaDesc {
        get { return Get("TXT_GACHA_PART_GACHA_DESC"); }
    }

    /// <summary>
    /// フレンドガチャ説明
    /// </summary>
    public static string FriendGachaDesc {
        get { return Get("TXT_GACHA_FRIEND_GACHA_DESC"); }
    }

    /// <summary>
    /// フレンドガチャ連続引き説明
    /// </summary>
    public static string ContinuousFriendGachaDesc {
        get { return Get("TXT_GACHA_C_FRIEND_GACHA_DESC"); }
    }

    /// <summary>
    /// ガチャボタン
    /// </summary>
    public static string GachaPriceButton {
        // Price button label with no amount slot. Any price shown on the button is not inserted by
        // this getter.
        get { return Get("TXT_GACHA_PRICE_BUTTON"); }
    }

    /// <summary>
    /// アイテム売却確認（選択した施す単数）
    /// </summary>
    public static string ClosetSellSingleMsg(string itemName, int level)
    {
        // itemName fills the first argument position and level the second. The int is boxed
        // alongside the string in one object array.
        return Format("TXT_CLOSET_POPUP_SELL_SINGLE_MSG", itemName, level);
    }

    /// <summary>
    /// アイテム売却確認（複数）
    /// </summary>
    public static string ClosetSellMultiMsg(int itemNum)
    {
        // itemNum is the count of selected items. One key serves every count, so any singular or
        // plural wording depends entirely on the resource text.
        return Format("TXT_CLOSET_POPUP_SELL_MULTI_MSG", itemNum);
    }

    /// <summary>
    /// アイテム売却（売る確認）
    /// </summary>
    public static string ClosetSoldConfirmTitle {
        get { return Get("TXT_CLOSET_POPUP_SOLD_CONFIRM_TITLE"); }
    }

    /// <summary>
    /// アイテム売却（売る確認）
    /// </summary>
    public static string ClosetSoldConfirmMsg {
        get { return Get("TXT_CLOSET_POPUP_SOLD_CONFIRM_MSG"); }
    }

    /// <summary>
    /// 編集
    /// </summary>
    public static string FriendEdit {
        // The two states of the edit toggle read separate keys. Swapping between them is left to
        // the caller.
        get { return Get("TXT_FRIEND_EDIT_TOGGLE"); }
    }

    /// <summary>
    /// 編集終了
    /// </summary>
    public static string FriendEditDone {
        get { return Get("TXT_FRIEND_EDIT_DONE_TOGGLE"); }
    }

    /// <summary>
    /// 最終ログイン時間表示
    /// </summary>
    public static string FriendLastLogin {
        get { return Get("TXT_FRIEND_LAST_LOGIN"); }
    }

    /// <summary>
    /// 友達リクエスト承認時の「確認」ボタン
    /// </summary>
    public static string FriendRequestConfirm {
        // Confirm label specific to friend requests, separate from the shared OkButton key.
        get { return Get("TXT_FRIEND_REQUEST_CONFRIM_BUTTON"); }
    }

    /// <summary>
    /// 友達リクエスト成功画面タイトル
    /// </summary>
    public static string FriendRequestSuccessTitle {
        get { return Get("TXT_FRIEND_POPUP_REQUEST_SUCCESS_FRIEND_TITLE"); }
    }

    /// <summary>
    /// 友達リクエスト成功画面メッセージ
    /// </summary>
    public static string FriendRequestSuccessMsg(string name)
    {
        // name fills the only slot of the success message. FriendRequestSuccessTitle above
        // supplies the matching title, which has no slot.
        return Format("TXT_FRIEND_POPUP_REQUEST_SUCCESS_FRIEND_MSG", name);
    }

    /// <summary>
    /// リクエストした人の削除ボタン
    /// </summary>
    public static string FriendDelete {
        get { return Get("TXT_FRIEND_DELETE_BUTTON"); }
    }

    /// <summary>
    /// クラスコード入力欄の空欄テキスト
    /// </summary>
    public static string FriendSearchInput {
        get { return Get("TXT_FRIEND_SEARCH_INPUT"); }
    }

    /// <summary>
    /// クラスコード入力ボタン押下後のポップアップの「検索」ボタン
    /// </summary>
    public static string FriendSearch {
        // Search button label. The placeholder text of the input above is a separate key.
        get { return Get("TXT_FRIEND_SEARCH_BUTTON"); }
    }

    /// <summary>
    /// フレンド解除ポップアップのタイトル
    /// </summary>
    public static string FriendPopupDeleteTitle {
        get { return Get("TXT_FRIEND_POPUP_DELETE_TITLE"); }
    }

    /// <summary>
    /// フレンドリクエストポップアップのタイトル
    /// </summary>
    public static string FriendPopupRequestTitle {
        get { return Get("TXT_FRIEND_POPUP_REQUEST_TITLE"); }
    }

    /// <summary>
    /// フレンド解除ポップアップのメッセージ
    /// </summary>
    public static string FriendPopupDeleteFriendMsg(string friendName)
    {
        // FriendPopupDeleteFriendMsg and FriendPopupDeleteRequestMsg take the same friendName but
        // read different keys. Picking the right one for the entry being removed is up to the
        // caller.
        return Format("TXT_FRIEND_POPUP_DELETE_FRIEND_MSG", friendName);
    }

    /// <summary>
    /// フレンド解除ポップアップのメッセージ（リクエスト送信中）
    /// </summary>
    public static string FriendPopupDeleteRequestMsg(string friendName)
    {
        return Format("TXT_FRIEND_POPUP_DELETE_REQUEST_MSG", friendName);
    }

    /// <summary>
    /// フレンドリクエストポップアップのメッセージ
    /// </summary>
    public static string FriendPopupRequestMsg(string friendName)
    {
        // This and FriendPopupRequestFriendMsg below share a signature and summary. They differ
        // only by key, REQUEST_MSG versus REQUEST_FRIEND_MSG.
        return Format("TXT_FRIEND_POPUP_REQUEST_MSG", friendName);
    }

    /// <summary>
    /// フレンドリクエストポップアップのメッセージ
    /// </summary>
    public static string FriendPopupRequestFriendMsg(string friendName)
    {
        return Format("TXT_FRIEND_POPUP_REQUEST_FRIEND_MSG", friendName);
    }

    /// <summary>
    /// フレンド削除画面の「削除」ボタンのテキスト
    /// </summary>
    public static string FriendDeleteButtonTitle(int deleteNumber)
    {
        // deleteNumber is placed into the button label. The label is rebuilt from the resource on
        // every call, so passing a new count always gives fresh text.
        return Format("TXT_FRIEND_DELETE_BUTTON_TITLE", deleteNumber);
    }

    /// <summary>
    /// フレンド削除ポップアップのメッセージ
    /// </summary>
    public static string FriendDeletePopupMsg(int friendNum)
    {
        // Takes a friend count, while FriendRequestDeletePopupMsg below takes a request count.
        // Both use a single int slot under separate keys.
        return Format("TXT_FRIEND_DELETE_POPUP_MSG", friendNum);
    }

    /// <summary>
    /// リクエストしたフレンド削除時のメッセージ
    /// </summary>
    public static string FriendRequestDeletePopupMsg(int requestNum)
    {
        return Format("TXT_FRIEND_REQUEST_DELETE_POPUP_MSG", requestNum);
    }


    /// <summary>
    /// エラーポップアップ共通のタイトル
    /// </summary>
    public static string FriendPopupErrorTitle {
        get { return Get("TXT_FRIEND_POPUP_ERROR_TITLE"); }
    }

    /// <summary>
    /// 存在しないクラスコード入力時のメッセージ
    /// </summary>
    public static string FriendPopupErrorInvalidMsg {
        // The property name ends in InvalidMsg while the key ends in INVALID_WIDTH. Edit the
        // resource entry by the key as written.
        get { return Get("TXT_FRIEND_POPUP_ERROR_INVALID_WIDTH"); }
    }

    /// <summary>
    /// プライヴェートメール送信可能ポイント名
    /// </summary>
    public static string FriendPointName {
        get { return Get("TXT_FRIEND_POINT_NAME"); }
    }

    /// <summary>
    /// 一年前
    /// </summary>
    public static string TimeSpanYear(int year)
    {
        // The six TimeSpan methods each take one whole count for their unit, from years down to
        // seconds. None of them converts between units, so the caller decides the unit and passes
        // a ready count; three days is TimeSpanDay(3), not TimeSpanHour(72).
        return Format("TXT_FRIEND_TIME_SPAN_YEAR", year);
    }

    /// <summary>
    /// 一ヶ月前
    /// </summary>
    public static string TimeSpanMonth(int month)
    {
        // Same single-count shape as TimeSpanYear under the month key. No rounding or range check
        // on month happens here.
        return Format("TXT_FRIEND_TIME_SPAN_MONTH", month);
    }

    /// <summary>
    /// 一日前
    /// </summary>
    public static string TimeSpanDay(int day)
    {
        return Format("TXT_FRIEND_TIME_SPAN_DAY", day);
    }

    /// <summary>
    /// 一時間前
    /// </summary>
    public static string TimeSpanHour(int hour)
    {
        return Format("TXT_FRIEND_TIME_SPAN_HOUR", hour);
    }

    /// <summary>
    /// 一分前
    /// </summary>
    public static string TimeSpanMinute(int min)
    {
        // min is placed as given. A value such as 90 would print as 90 rather than becoming an
        // hour.
        return Format("TXT_FRIEND_TIME_SPAN_MINUTE", min);
    }

    /// <summary>
    /// 一秒前
    /// </summary>
    public static string TimeSpanSecond(int sec)
    {
        return Format("TXT_FRIEND_TIME_SPAN_SECOND", sec);
    }

    /// <summary>
    /// 単位
    /// </summary>
    public static string FriendLoginTimeSpanTitle {
        // FriendLoginTimeSpanTitle and TimeSpanJustNow complete the relative-time set with fixed
        // text. TimeSpanJustNow has no count slot at all.
        get { return Get("TXT_FRIEND_TIME_SPAN_TITLE"); }
    }

    /// <summary>
    /// たった今
    /// </summary>
    public static string TimeSpanJustNow {
        get { return Get("TXT_FRIEND_TIME_SPAN_JUST_NOW"); }
    }

    /// <summary>
    /// 選択アイテムの見出し
    /// </summary>
    public static string ShopChangeItemOwn {
        get { return Get("TXT_SHOP_CHANGE_ITEM_OWN_TITLE"); }
    }

    /// <summary>
    /// もちきり数制限中 
    /// </summary>
    public static string ShopChangeItemCapacity {
        // The shop exchange headings and capacity notes here are fixed lookups. The single and
        // plural capacity messages are separate keys, and neither takes a number.
        get { return Get("TXT_SHOP_CHANGE_ITEM_CAPACITY_TITLE"); }
    }

    /// <summary>
    /// もちきり数制限中（単数）
    /// </summary>
    public static string ShopChangeItemCapacityUpMsg {
        get { return Get("TXT_SHOP_CHANGE_ITEM_CAPACITY_UP_MSG"); }
    }

    /// <summary>
    /// もちきり数制限中（複数）
    /// </summary>
    public static string ShopChangeItemCapacityNumberMsg {
        get { return Get("TXT_SHOP_CHANGE_ITEM_CAPACITY_NUMBER_MSG"); }
    }

    /// <summary>
    /// 交換物品数アップ
    /// </summary>
    public static string ShopChangeItemDepotUp {
        get { return Get("TXT_SHOP_CHANGE_ITEM_DEPOT_UP"); }
    }

    /// <summary>
    /// 交換物品数アップ
    /// </summary>
    public static string ShopChangeItemDepotTitle {
        // Shares its summary with ShopChangeItemDepotUp but reads the depot title key.
        // ShopChangeItemDepotUpPlural below is the plural form under its own key.
        get { return Get("TXT_SHOP_CHANGE_ITEM_DEPOT_TITLE"); }
    }

    /// <summary>
    /// アップを複数
    /// </summary>
    public static string ShopChangeItemDepotUpPlural {
        get { return Get("TXT_SHOP_CHANGE_ITEM_DEPOT_UP_PLURAL"); }
    }

    /// <summary>
    /// 購入ボタン
    /// </summary>
    public static string ShopBuyButton {
        // Buy and change button labels for the shop, read from separate keys.
        get { return Get("TXT_SHOP_BUY_BUTTON"); }
    }

    /// <summary>
    /// 交換ボタン
    /// </summary>
    public static string ShopChangeButton {
        get { return Get("TXT_SHOP_CHANGE_BUTTON"); }
    }

    /// <summary>
    /// ダイヤ表記
    /// </summary>
    public static string ShopDiamond {
        get { return Get("TXT_SHOP_DIAMOND"); }
    }

    /// <summary>
    /// ダイヤ−金額記述
    /// </summary>
    public static string ShopDiamondPrice(int diamondNum)
    {
        // diamondNum fills the amount in the price line. ShopDiamond above is the bare label with
        // no amount.
        return Format("TXT_SHOP_DIAMOND_NUM", diamondNum);
    }

    /// <summary>
    /// 課金ポップアップのタイトル
    /// </summary>
    public static string ShopFinancePopupTitle {
        get { return Get("TXT_SHOP_POPUP_FINANCE_TITLE"); }
    }

    /// <summary>
    /// おすすめ商品ポップアップのタイトル
    /// </summary>
    public static string ShopSpecialGoodPopupTitle {
        get { return Get("TXT_SHOP_POPUP_SPECIAL_GOOD_TITLE"); }
    }

    /// <summary>
    /// ショップ見出し
    /// </summary>
    public static string ShopCoin {
        // ShopCoin and ShopItem share one summary but read different section keys.
        get { return Get("TXT_SHOP_COIN"); }
    }

    /// <summary>
    /// ショップ見出し
    /// </summary>
    public static string ShopItem {
        get { return Get("TXT_SHOP_ITEM"); }
    }

    /// <summary>
    /// 消費アイテム表見出し
    /// </summary>
    public static string ShopConsume {
        get { return Get("TXT_SHOP_CONSUME"); }
    }

    /// <summary>
    /// ハンガー表見出し
    /// </summary>
    public static string ShopHanger {
        get { return Get("TXT_SHOP_HANGER"); }
    }

    /// <summary>
    /// 交換物品確認のタイトル
    /// </summary>
    public static string ShopPopupChangeTitle {
        get { return Get("TXT_SHOP_POPUP_CHANGE_TITLE"); }
    }

    /// <summary>
    /// 交換物品確認のメッセージ
    /// </summary>
    public static string ShopPopupChangeMsg(string a_GetItemName, string a_CostItemName)
    {
        // a_GetItemName is the item received and a_CostItemName the item given up, passed in that
        // order. Reversing them at a call site swaps the two names in the message with no error.
        return Format("TXT_SHOP_POPUP_CHANGE_MSG", a_GetItemName, a_CostItemName);
    }
 
    /// <summary>
    /// 終了画面のタイトル
    /// </summary>
    public static string ShopPopupChangeFinishTitle {
        get { return Get("TXT_SHOP_POPUP_CHANGE_FINISH_TITLE"); }
    }

    /// <summary>
    /// 終了画面のメッセージ
    /// </summary>
    public static string ShopPopupChangeFinishMsg(string itemName, int num)
    {
        // itemName, then num. ShopPopupChangeCoinFinishMsg below covers the coin case with a count
        // only.
        return Format("TXT_SHOP_POPUP_CHANGE_FINISH_MSG", itemName, num);
    }

    /// <summary>
    /// 終了画面のメッセージ
    /// </summary>
    public static string ShopPopupChangeCoinFinishMsg(int num)
    {
        return Format("TXT_SHOP_POPUP_CHANGE_COIN_FINISH_MSG", num);
    }

    /// <summary>
    /// 終了画面のメッセージ
    /// </summary>
    public static string ShopPopupChangeFinishHaveItemMsg(string name)
    {
        // name fills the single slot. ShopPopupChangeFinishHaveItemLimit below is the related
        // limit text, which has no slot.
        return Format("TXT_SHOP_POPIP_CHANGE_FINISH_HAVE_ITEM_MSG", name);
    }

    /// <summary>
    /// 終了画面のメッセージ
    /// </summary>
    public static string ShopPopupChangeFinishHaveItemLimit {
        get { return Get("TXT_SHOP_POPIP_CHANGE_FINISH_HAVE_ITEM_LIMIT"); }
    }

    /// <summary>
    /// 年齢確認ポップアップのタイトル
    /// </summary>
    public static string ShopPopupAgeConfirmTitle {
        get { return Get("TXT_SHOP_POPUP_AGE_CONFIRM_TITLE"); }
    }

    /// <summary>
    /// 年齢確認画面のタイトル
    /// </summary>
    public static string ShopPopupAgeInputConfirmTitle {
        get { return Get("TXT_SHOP_POPUP_AGE_INPUT_CONFIRM_TITLE"); }
    }

    // 年齢確認画面のメッセージ
    public static string ShopPopupAgeInputConfirmMsg(int year, int month)
    {
        // year and month are placed as given with no range check in this method. Passing month 13,
        // for example, would simply show 13.
        return Format("TXT_SHOP_POPUP_AGE_INPUT_CONFIRM_MSG", year, month);
    }

    /// <summary>
    /// 年齢確認画面のメッセージ（入力した年齢を表示する時）
    /// </summary>
    public static string ShopPopupAgeConfirmAge(int age)
    {
        // age is placed as given. The Under, Above and Between texts below take no age, so
        // choosing among them happens outside this class.
        return Format("TXT_SHOP_POPUP_AGE_CONFIRM_AGE", age);
    }

    /// <summary>
    /// 年齢確認画面のメッセージ（20歳未満である場合に使用）
    /// </summary>
    public static string ShopPopupAgeConfirmUnder {
        get { return Get("TXT_SHOP_POPUP_AGE_CONFIRM_UNDER"); }
    }

    /// <summary>
    /// 年齢確認画面のメッセージ（20歳である時に使用）
    /// </summary>
    public static string ShopPopupAgeConfirmAbove {
        get { return Get("TXT_SHOP_POPUP_AGE_CONFIRM_ABOVE"); }
    }

    /// <summary>
    /// 年齢確認画面のメッセージ（20歳以上65歳未満である時に使用）
    /// </summary>
    public static string ShopPopupAgeConfirmBetween {
        get { return Get("TXT_SHOP_POPUP_AGE_CONFIRM_BETWEEN"); }
    }

    /// <summary>
    /// 年齢確認画面のメッセージ（月々の制限がある場合に使用）
    /// </summary>
    public static string ShopPopupAgeConfirmMoneyLimit(int money)
    {
        // money is the monthly limit amount placed into the text. ShopPopupAgeConfirmMoneyNoLimit
        // below is the fixed alternative with no amount.
        return Format("TXT_SHOP_POPUP_AGE_CONFIRM_MONEY_LIMIT", money);
    }

    /// <summary>
    /// 年齢確認画面のメッセージ（月々の制限がない場合に使用）
    /// </summary>
    public static string ShopPopupAgeConfirmMoneyNoLimit {
        get { return Get("TXT_SHOP_POPUP_AGE_CONFIRM_MONEY_NO_LIMIT"); }
    }

    /// <summary>
    /// 年齢確認画面のメッセージ（チャージ不可の時に使用）
    /// </summary>
    public static string ShopPopupOverAgeLimit {
        // The over-age-limit message and ShopPopupOverAgeLimitTitle further down are separate
        // keys. A full popup reads both.
        get { return Get("TXT_SHOP_POPUP_OVER_THE_AGE_LIMIT"); }
    }

    /// <summary>
    /// 年齢確認画面押下後のポップアップ
    /// </summary>
    public static string ShopPopupNotYet {
        get { return Get("TXT_SHOP_POPUP_NOT_YET"); }
    }

    /// <summary>
    /// エラー時のタイトル表示（ダイヤ不足時）
    /// </summary>
    public static string ShopPopupDiamondNotEnoughTitle {
        get { return Get("TXT_SHOP_POPUP_DIAMOND_NOT_ENOUGH_TITLE"); }
    }

    /// <summary>
    /// エラー時のメッセージ表示（ダイヤ不足時）
    /// </summary>
    public static string ShopPopupDiamondNotEnoughMsg {
        get { return Get("TXT_SHOP_POPUP_DIAMOND_NOT_ENOUGH_MSG"); }
    }

    /// <summary>
    /// 月々の制限額が16歳未満の制限を超える場合に年齢認証にて、表示
    /// </summary>
    public static string ShopPopupParentalConsentUnder16 {
        // The 16 and 20 thresholds exist only in the key names and summaries. No age comparison is
        // made anywhere in this class.
        get { return Get("TXT_SHOP_POPUP_PARENTAL_CONSENT_UNDER16"); }
    }

    /// <summary>
    /// 月々の制限額が20歳未満の制限を超える場合に年齢認証にて、表示
    /// </summary>
    public static string ShopPopupParentalConsentUnder20 {
        get { return Get("TXT_SHOP_POPUP_PARENTAL_CONSENT_UNDER20"); }
    }

    /// <summary>
    /// 特典-特売おすすめ
    /// </summary>
    public static string ShopIconSpecialDeals {
        // Five badge labels for special offers, each a plain lookup with no dates or prices filled
        // in.
        get { return Get("TXT_SHOP_ICON_SPECIAL_DEALS"); }
    }

    /// <summary>
    /// 特典-初回特売
    /// </summary>
    public static string ShopIconSpecialFirst {
        get { return Get("TXT_SHOP_ICON_SPECIAL_FIRST"); }
    }

    /// <summary>
    /// 特典-期間限定おすすめ特売
    /// </summary>
    public static string ShopIconSpecialDiscount {
        get { return Get("TXT_SHOP_ICON_SPECIAL_DISCOUNT"); }
    }

    /// <summary>
    /// 特典-期間限定
    /// </summary>
    public static string ShopIconSpecialLimitTime {
        get { return Get("TXT_SHOP_ICON_SPECIAL_LMITED_TIME"); }
    }

    /// <summary>
    /// 特典-広告限定特売
    /// </summary>
    public static string ShopIconSpecialRecommended {
        get { return Get("TXT_SHOP_ICON_SPECIAL_RECOMMENDED"); }
    }

    /// <summary>
    /// 広告タイトル
    /// </summary>
    public static string ShopPopupAdvertisingTitle {
        // The advertising popup texts are a title, go and close buttons, an exchange button and
        // the monthly pack label. None takes an argument.
        get { return Get("TXT_SHOP_POPUP_ADVERTISING_TITLE"); }
    }

    /// <summary>
    /// 広告見るボタン
    /// </summary>
    public static string ShopPopupAdvertisingButtonGo {
        get { return Get("TXT_SHOP_POPUP_ADVERTISING_BUTTON_GO"); }
    }

    /// <summary>
    /// 広告閉じるボタン
    /// </summary>
    public static string ShopPopupAdvertisingButtonClose {
        get { return Get("TXT_SHOP_POPUP_ADVERTISING_BUTTON_CLOSE"); }
    }

    /// <summary>
    /// 交換ボタン
    /// </summary>
    public static string ShopPopupAdvertisingButtonExchange {
        get { return Get("TXT_SHOP_POPUP_ADVERTISING_BUTTON_EXCHANGE"); }
    }

    /// <summary>
    /// 月パック表記
    /// </summary>
    public static string ShopPopupAdvertisingMonthlyPack {
        get { return Get("TXT_SHOP_POPUP_ADVERTISING_MONTHLY_PACK"); }
    }

    /// <summary>
    /// おすすめ商品PopUpタイトル
    /// </summary>
    public static string ShopPopupSpecialTitle {
        get { return Get("TXT_SHOP_POPUP_SPECIAL_TITLE"); }
    }

    /// <summary>
    /// おすすめ商品PopUpの値段表示で使う単位
    /// </summary>
    public static string ShopPopupSpecialPriceMoney {
        // The currency unit is a standalone lookup rather than part of a formatted price. Any
        // price shown beside it is joined outside this class.
        get { return Get("TXT_SHOP_POPUP_SPECIAL_PRICE_MONEY"); }
    }

    /// <summary>
    /// おすすめ商品PopUpの月パック詳細
    /// </summary>
    public static string ShopPopupSpecialDetailsMonthlyPack {
        get { return Get("TXT_SHOP_POPUP_SPECIAL_DETAILS_MONTHLY_PACK"); }
    }

    /// <summary>
    /// 年齢認証ができなかった場合の制限中メッセージ
    /// </summary>
    public static string ShopPopupOverAgeLimitTitle {
        get { return Get("TXT_SHOP_POPUP_OVER_THE_AGE_LIMIT_TITLE"); }
    }

    // =====セットアイテム購入時用=====
    /// <summary>
    /// ショップセットアイテム購入エラー
    /// </summary>
    public static string ShopErrorSetItemTitle {
        // Title shared by the three set item limit errors that follow: day, total and time.
        get { return Get("TXT_SHOP_ERROR_SET_ITEM_TITLE"); }
    }

    /// <summary>
    /// ショップセットアイテム購入エラー
    /// </summary>
    public static string ShopErrorSetItemOverDayLimit {
        get { return Get("TXT_SHOP_ERROR_SET_ITEM_OVER_DAY_LIMIT"); }
    }
    public static string ShopErrorSetItemOverTotalLimit {
        // Total-limit variant of the set item error. Like its day and time siblings, it takes no
        // value, so no limit count is filled in.
        get { return Get("TXT_SHOP_ERROR_SET_ITEM_OVER_TOTAL_LIMIT"); }
    }
    public static string ShopErrorSetItemOverTimeLimit {
        // Time-limit variant, completing the three set item errors under ShopErrorSetItemTitle.
        get { return Get("TXT_SHOP_ERROR_SET_ITEM_OVER_TIME_LIMIT"); }
    }

    /// <summary>
    /// 入力ボタン
    /// </summary>
    public static string CouponButtonOK {
        // The coupon button labels from here to CouponButtonMail all read TXT_COUPON_BUTTON_ keys
        // with no arguments.
        get { return Get("TXT_COUPON_BUTTON_CONFIRM"); }
    }

    /// <summary>
    /// 交換
    /// </summary>
    public static string CouponButtonExchange {
        get { return Get("TXT_COUPON_BUTTON_EXCHANGE"); }
    }

    /// <summary>
    /// 使用
    /// </summary>
    public static string CouponButtonUse {
        get { return Get("TXT_COUPON_BUTTON_USE"); }
    }

    /// <summary>
    /// 使用
    /// </summary>
    public static string CouponButtonNotDay {
        // Shares its summary with CouponButtonUse but reads a different key, so the two labels can
        // differ.
        get { return Get("TXT_COUPON_BUTTON_NOT_DAY"); }
    }

    /// <summary>
    /// しおり
    /// </summary>
    public static string CouponButtonBookmark {
        get { return Get("TXT_COUPON_BUTTON_BOOKMARK"); }
    }

    /// <summary>
    /// 取扱店
    /// </summary>
    public static string CouponButtonProvider {
        get { return Get("TXT_COUPON_BUTTON_PROVIDER"); }
    }

    /// <summary>
    /// 詳細
    /// </summary>
    public static string CouponButtonDetail {
        get { return Get("TXT_COUPON_BUTTON_DETAIL"); }
    }

    /// <summary>
    /// クーポンサイトへの遷移ボタン
    /// </summary>
    public static string CouponButtonOutside {
        get { return Get("TXT_COUPON_BUTTON_OUTSIDE"); }
    }

    /// <summary>
    /// コードを見るボタン
    /// </summary>
    public static string CouponButtonViewCode {
        get { return Get("TXT_COUPON_BUTTON_VIEW_CODE"); }
    }

    /// <summary>
    /// コードコピーボタン
    /// </summary>
    public static string CouponButtonCopy {
        get { return Get("TXT_COUPON_BUTTON_COPY"); }
    }

    /// <summary>
    /// メールボタン
    /// </summary>
    public static string CouponButtonMail {
        get { return Get("TXT_COUPON_BUTTON_MAIL"); }
    }

    /// <summary>
    /// コードを見るポップアップ（タイトル）
    /// </summary>
    public static string CouponViewCodeTitle {
        // The view-code and serial-mail popups each split into a title getter and a message
        // getter. No message takes the code as an argument, so a code is never inserted by these
        // members.
        get { return Get("TXT_COUPON_VIEW_CODE_TITLE"); }
    }

    /// <summary>
    /// コードを見るポップアップ（メッセージ）
    /// </summary>
    public static string CouponViewCodeMsg {
        get { return Get("TXT_COUPON_VIEW_CODE_MSG"); }
    }

    /// <summary>
    /// シリアル番号通知メールポップアップ（タイトル）
    /// </summary>
    public static string CouponSerialMailTitle {
        get { return Get("TXT_COUPON_SERIAL_MAIL_TITLE"); }
    }

    /// <summary>
    /// シリアル番号通知メールポップアップ（メッセージ）
    /// </summary>
    public static string CouponSerialMailMsg {
        get { return Get("TXT_COUPON_SERIAL_MAIL_MSG"); }
    }

    /// <summary>
    /// エラーのポップアップタイトル
    /// </summary>
    public static string CouponPopupErrorTitle {
        // Error title shared by the coupon error messages that follow. Each body is read
        // separately.
        get { return Get("TXT_COUPON_POP_UP_ERROR_TITLE"); }
    }

    /// <summary>
    /// ワールドワイドポイント不足ポップアップ
    /// </summary>
    public static string CouponPopupErrorNotEnoughWWPT {
        get { return Get("TXT_COUPON_POP_UP_ERROR_NOT_ENOUGH_WWPT"); }
    }

    /// <summary>
    /// 在庫不足ポップアップ
    /// </summary>
    public static string CouponPopupErrorSoldOut {
        get { return Get("TXT_COUPON_POP_UP_ERROR_SOLD_OUT"); }
    }

    /// <summary>
    /// 交換済みポップアップ
    /// </summary>
    public static string CouponPopupErrorDone {
        get { return Get("TXT_COUPON_POP_UP_ERROR_DONE"); }
    }

    /// <summary>
    /// 交換ポップアップ
    /// </summary>
    public static string CouponPopupExchangeTitle {
        get { return Get("TXT_COUPON_POP_UP_EXCHANGE_TITLE"); }
    }

    /// <summary>
    /// 交換確認ポップアップメッセージ（交換上限あり）
    /// </summary>
    public static string CouponPopupExchangeMsg {
        // CouponPopupExchangeMsg and the limited and unlimited confirm texts are alternatives.
        // None takes a remaining count, so no exchange limit number is inserted here.
        get { return Get("TXT_COUPON_POP_UP_EXCHANGE_MSG"); }
    }

    /// <summary>
    /// 交換確認ポップアップ（交換上限あり）
    /// </summary>
    public static string CouponPopupExchangeConfirmLimited {
        get { return Get("TXT_COUPON_POP_UP_EXCHANGE_CONFIRM_LIMITED"); }
    }

    /// <summary>
    /// 交換確認ポップアップ（交換上限無し）
    /// </summary>
    public static string CouponPopupExchangeConfirmUnlimited {
        get { return Get("TXT_COUPON_POP_UP_EXCHANGE_CONFIRM_UNLIMITED"); }
    }

    /// <summary>
    /// 削除確認ポップアップ
    /// </summary>
    public static string CouponPopupDeleteTitle {
        get { return Get("TXT_COUPON_POP_UP_DELETE_TITLE"); }
    }

    /// <summary>
    /// 削除確認ポップアップメッセージ（単体）
    /// </summary>
    public static string CouponPopupDeleteSingle {
        // The single and multi delete messages are distinct keys rather than one formatted count.
        // The wording is chosen by which getter is read, not by a number.
        get { return Get("TXT_COUPON_POP_UP_DELETE_SINGLE"); }
    }

    /// <summary>
    /// 削除確認ポップアップメッセージ（複数）
    /// </summary>
    public static string CouponPopupDeleteMulti {
        get { return Get("TXT_COUPON_POP_UP_DELETE_MULTI"); }
    }

    /// <summary>
    /// 削除確認ポップアップメッセージ（実際に削除するとき）
    /// </summary>
    public static string CouponPopupDeleteConfirm {
        get { return Get("TXT_COUPON_POP_UP_DELETE_CONFIRM"); }
    }

    /// <summary>
    /// 交換期間終了エラー
    /// </summary>
    public static string CouponPopupErrorExchangeDateEnd {
        // Exchange-period and expiration-period errors are separate keys with no date slot.
        get { return Get("TXT_COUPON_POP_UP_ERROR_EXCHANGE_DATE_END"); }
    }

    /// <summary>
    /// 有効期限期間終了エラー
    /// </summary>
    public static string CouponPopupErrorExpirationDateEnd {
        get { return Get("TXT_COUPON_POP_UP_ERROR_EXPIRATION_DATE_END"); }
    }

    /// <summary>
    /// 指定クーポンID取得失敗エラー
    /// </summary>
    public static string CouponPopupErrorIDNotFound {
        get { return Get("TXT_COUPON_POP_UP_ERROR_COUPON_ID_NOT_FOUND"); }
    }

    /// <summary>
    /// クーポン使用済みエラー
    /// </summary>
    public static string CouponPopupErrorUsed {
        get { return Get("TXT_COUPON_POP_UP_ERROR_COUPON_USED"); }
    }

    /// <summary>
    /// クーポン使用済みダイアログ
    /// </summary>
    public static string CouponPopupUsedMsg {
        get { return Get("TXT_COUPON_POP_UP_COUPON_USED"); }
    }

    /// <summary>
    /// エラー（3010）Invalid request parameter. 不正な取得ユーザパラメータです。
    /// </summary>
    public static string CouponPopupError_3010_InvalidRequest {
        // The coupon error getters from here on each carry a code in their property name. This
        // class only maps name to key; nothing here turns a numeric code into a getter.
        get { return Get("TXT_COUPON_POP_UP_ERROR_INVALID_REQUEST_PARAMETER"); }
    }

    /// <summary>
    /// エラー（3011）Too many coupons.  所持枚数超過
    /// </summary>
    public static string CouponPopupError_3011_TooMany {
        get { return Get("TXT_COUPON_POP_UP_ERROR_TOO_MANY_COUPONS"); }
    }

    /// <summary>
    /// エラー（3013）Not login. ログインしていない
    /// </summary>
    public static string CouponPopupError_3013_NotLogin {
        get { return Get("TXT_COUPON_POP_UP_ERROR_LOGIN_ERROR"); }
    }

    /// <summary>
    /// エラー（3001）Limit over. 配布数超過
    /// </summary>
    public static string CouponPopupError_3001_LimitOver {
        get { return Get("TXT_COUPON_POP_UP_ERROR_LIMIT_OVER"); }
    }

    /// <summary>
    /// エラー（3003）Inactivate coupon. クーポンが有効ではない
    /// </summary>
    public static string CouponPopupError_3003_Inactivate {
        get { return Get("TXT_COUPON_POP_UP_ERROR_INACTIVE_COUPON"); }
    }

    /// <summary>
    /// エラー（3004）Already obtained. 取得済み
    /// </summary>
    public static string CouponPopupError_3004_Obtained {
        get { return Get("TXT_COUPON_POP_UP_ERROR_ALREADY_OBTAINED"); }
    }

    /// <summary>
    /// エラー（3005）Cannot obtained Sナビ. Sナビ条件不適合
    /// </summary>
    public static string CouponPopupError_3005_SrallyUnqualified {
        get { return Get("TXT_COUPON_POP_UP_ERROR_SRALLY_UNQUALIFIED_TO_OBTAIN"); }
    }

    /// <summary>
    /// エラー（3006）Cannot obtain premier member coupon. プレミア会員条件不適合
    /// </summary>
    public static string CouponPopupError_3006_PremiumUnqualified {
        get { return Get("TXT_COUPON_POP_UP_ERROR_PREMIUM_UNQUALIFIED_TO_OBTAIN"); }
    }

    /// <summary>
    /// エラー（3007）Cannot obtain not paid member coupon. 課金者条件不適合
    /// </summary>
    public static string CouponPopupError_3007_PaymentUnqualified {
        get { return Get("TXT_COUPON_POP_UP_ERROR_PAYMENT_UNQUALIFIED_TO_OBTAIN"); }
    }

    /// <summary>
    /// エラー（3008）Cannot obtain YCard member coupon. Yカード持ち条件不適合
    /// </summary>
    public static string CouponPopupError_3008_YCardUnqualified {
        get { return Get("TXT_COUPON_POP_UP_ERROR_YCARD_UNQUALIFIED_TO_OBTAIN"); }
    }

    /// <summary>
    /// エラー（3101）Cannot obtain. 対象登録ユーザは配布不可能
    /// </summary>
    public static string CouponPopupError_3101_NotObtain {
        get { return Get("TXT_COUPON_POP_UP_ERROR_MASSREG_USER_CANNOT_OBTAIN"); }
    }

    /// <summary>
    /// エラー（3009）Not found. データが見つからない
    /// </summary>
    public static string CouponPopupError_3009_NotFound {
        get { return Get("TXT_COUPON_POP_UP_ERROR_NOT_FOUND"); }
    }

    /// <summary>
    /// エラー（3012）Invalid HTTP method for API. API に対して不当な HTTP メソッド
    /// </summary>
    public static string CouponPopupError_3012_InvalidHTTP {
        get { return Get("TXT_COUPON_POP_UP_ERROR_INVALID_HTTP_METHOD"); }
    }

    /// <summary>
    /// エラー（100100）Server error. サーバエラー
    /// </summary>
    public static string CouponPopupError_100100_ServerError {
        get { return Get("TXT_COUPON_POP_UP_ERROR_SERVER_ERROR"); }
    }

    /// <summary>
    /// エラー（-110）Failed to YPI.RecvProxyGroup. 失敗 YPI.RecvProxyGroup
    /// </summary>
    public static string CouponPopupError_110_RecvProxyGroup {
        // Same lookup pattern as the other coupon errors. The code in the property name is not
        // used at run time.
        get { return Get("TXT_COUPON_POP_UP_ERROR_FAILED_TO_YPI_RECVPROXYGROUP"); }
    }

    /// <summary>
    /// エラー（-111）Failed to YPI.JoinProxyGroup. 失敗
    /// </summary>
    public static string CouponPopupError_111_JoinProxyGroup {
        get { return Get("TXT_COUPON_POP_UP_ERROR_FAILED_TO_YPI_JOINPROXYGROUP"); }
    }

    /// <summary>
    /// エラー（1001）UDB open error
    /// </summary>
    public static string CouponPopupError_1001_UDBError {
        get { return Get("TXT_COUPON_POP_UP_ERROR_UDB_OPEN_ERROR"); }
    }


    /// <summary>
    /// 入力ボタン
    /// </summary>
    public static string CampaignButtonOK {
        // Campaign button labels. CampaignButtonOK shares a summary with CouponButtonOK but reads
        // a campaign-specific key.
        get { return Get("TXT_CAMPAIGN_BUTTON_CONFIRM"); }
    }

    /// <summary>
    /// ポップアップ中止ボタン
    /// </summary>
    public static string CampaignButtonCancel {
        get { return Get("TXT_CAMPAIGN_BUTTON_INTERRUPTION"); }
    }

    /// <summary>
    /// 応募続単発ボタン
    /// </summary>
    public static string CampaignButtonContinue {
        get { return Get("TXT_CAMPAIGN_BUTTON_CONTINUE APPLYING"); }
    }

    /// <summary>
    /// クレジット画面に戻るボタン
    /// </summary>
    public static string CampaignButtonBack {
        get { return Get("TXT_CAMPAIGN_BUTTON_RETURN"); }
    }

    /// <summary>
    /// 抽選キャンペーン応募確認ダイアログタイトル
    /// </summary>
    public static string CampaignPopupTitle {
        // Application title with three message variants. None carries a remaining-count slot, and
        // this class does not choose between them.
        get { return Get("TXT_CAMPAIGN_POP_UP_APPLICATION_TITLE"); }
    }

    /// <summary>
    /// 抽選キャンペーン応募確認ダイアログメッセージ(支払いを伴わないケース
    /// </summary>
    public static string CampaignPopupMsg {
        get { return Get("TXT_CAMPAIGN_POP_UP_APPLICATION_MSG"); }
    }

    /// <summary>
    /// 抽選キャンペーン応募確認ダイアログメッセージ(支払いを伴うケース)(残り回数無限)
    /// </summary>
    public static string CampaignPopupConfirm {
        get { return Get("TXT_CAMPAIGN_POP_UP_APPLICATION_CONFIRM"); }
    }

    /// <summary>
    /// 抽選キャンペーン応募確認ダイアログメッセージ(支払いを伴うケース)(残り回数制限有)
    /// </summary>
    public static string CampaignPopupConfirmLimit {
        get { return Get("TXT_CAMPAIGN_POP_UP_APPLICATION_CONFIRM_LIMITED"); }
    }

    /// <summary>
    /// ダイアログメッセージ(Twitterログイン後応募可能)
    /// </summary>
    public static string CampaignPopupAppTwitterLogin {
        get { return Get("TXT_CAMPAIGN_POP_UP_APPLICATION_TWITTER_LOGIN"); }
    }

    /// <summary>
    /// エラーダイアログタイトル
    /// </summary>
    public static string CampaignPopupErrorTitle {
        // Campaign error title followed by error bodies. The first two bodies read POP_UP keys;
        // from CampaignPopupErrorPeriodEnd on, the keys are TXT_CAMPAIGN_ERROR_ without that
        // segment.
        get { return Get("TXT_CAMPAIGN_POP_UP_ERROR_TITLE"); }
    }

    /// <summary>
    /// エラーダイアログメッセージ(不足)
    /// </summary>
    public static string CampaignPopupErrorNotEnoughWWPT {
        get { return Get("TXT_CAMPAIGN_POP_UP_ERROR_NOT_ENOUGH_WWPT"); }
    }

    /// <summary>
    /// エラーダイアログメッセージ(上限)/(購入者条件)
    /// </summary>
    public static string CampaignPopupErrorNoRemainingNumber {
        get { return Get("TXT_CAMPAIGN_POP_UP_ERROR_NO_REMAINING_NUMBER"); }
    }

    /// <summary>
    /// エラーメッセージ[期間終了エラー]
    /// </summary>
    public static string CampaignPopupErrorPeriodEnd {
        get { return Get("TXT_CAMPAIGN_ERROR_PERIOD_END"); }
    }

    /// <summary>
    /// エラーメッセージ[応募済み]
    /// </summary>
    public static string CampaignPopupErrorProceduresAlready {
        get { return Get("TXT_CAMPAIGN_ERROR_PROCEDURES_ALREADY"); }
    }

    /// <summary>
    /// 排他制御ダイアログタイトル
    /// </summary>
    public static string CampaignPopupExclusiveCodeTitle {
        // The exclusive-code title and message are fixed. CampaignPopupErrorExclusiveCodeNotFound
        // below covers a code that matches nothing.
        get { return Get("TXT_CAMPAIGN_POP_UP_EXCLUSIVE_CODE_TITLE"); }
    }

    /// <summary>
    /// 排他制御ダイアログメッセージ
    /// </summary>
    public static string CampaignPopupExclusiveCodeMsg {
        get { return Get("TXT_CAMPAIGN_POP_UP_EXCLUSIVE_CODE_MSG"); }
    }

    /// <summary>
    /// エラーメッセージ[該当する排他制御コード無し]
    /// </summary>
    public static string CampaignPopupErrorExclusiveCodeNotFound {
        get { return Get("TXT_CAMPAIGN_ERROR_EXCLUSIVE_CODE_NOT_FOUND"); }
    }

    /// <summary>
    /// エラーメッセージ[人数制限終了]
    /// </summary>
    public static string CampaignPopupErrorMemberRestrictionEnd {
        get { return Get("TXT_CAMPAIGN_ERROR_NUMBER_RESTRICOTION_END"); }
    }

    /// <summary>
    /// エラーメッセージ[有効期限エラー]
    /// </summary>
    public static string CampaignPopupErrorExpirationDateEnd {
        get { return Get("TXT_CAMPAIGN_ERROR_EXPIRATION_DATE_END"); }
    }

    /// <summary>
    /// エラーメッセージ[応募対象外の日]
    /// </summary>
    public static string CampaignPopupErrorDayNot {
        get { return Get("TXT_CAMPAIGN_ERROR_DAY_NOT"); }
    }

    /// <summary>
    /// 応募結果タイトル
    /// </summary>
    public static string CampaignPopupResultTitle {
        // Result title plus three outcome texts as separate getters. This class holds no result
        // state, so it never decides between them.
        get { return Get("TXT_CAMPAIGN_POP_UP_RESULT_TITLE"); }
    }

    /// <summary>
    /// 応募結果 残念！
    /// </summary>
    public static string CampaignPopupResultDefeat {
        get { return Get("TXT_CAMPAIGN_POP_UP_RESULT_DEFEAT"); }
    }

    /// <summary>
    /// 応募結果 当選！
    /// </summary>
    public static string CampaignPopupResultSuccess {
        get { return Get("TXT_CAMPAIGN_POP_UP_RESULT_SUCCESS"); }
    }

    /// <summary>
    /// 応募結果 応募終了
    /// </summary>
    public static string CampaignPopupResultEnd {
        get { return Get("TXT_CAMPAIGN_POP_UP_RESULT_END"); }
    }

    /// <summary>
    /// 受取Twitterログイン時
    /// </summary>
    public static string CampaignPopupReceiveTwitterLogin {
        // The receive-login and link-notice texts have no slots. The link itself is not inserted
        // here.
        get { return Get("TXT_CAMPAIGN_POP_UP_RECEIVE_TWITTER_LOGIN"); }
    }

    /// <summary>
    /// 受取時にリンクが別タブで開く事を表示
    /// </summary>
    public static string CampaignPopupReceiveLink {
        get { return Get("TXT_CAMPAIGN_POP_UP_RECEIVE_LINK_ANOTHER_SITE"); }
    }

    /// <summary>
    /// ハズレモードで会ってもアイテムが排出される時
    /// </summary>
    public static string CampaignPopupParticipationPrize1 {
        // ParticipationPrize1 and ParticipationPrize2 are two losing variants under separate keys.
        // The choice between them is made outside this class.
        get { return Get("TXT_CAMPAIGN_POP_UP_PARTICIPATION_PRIZE_1"); }
    }

    /// <summary>
    /// ハズレモードでアイテムなし
    /// </summary>
    public static string CampaignPopupParticipationPrize2 {
        get { return Get("TXT_CAMPAIGN_POP_UP_PARTICIPATION_PRIZE_2"); }
    }

    /// <summary>
    /// 受取ボタン
    /// </summary>
    public static string CampaignPopupReceiveTitle {
        get { return Get("TXT_CAMPAIGN_POP_UP_TITLE_RECEIVE"); }
    }

    /// <summary>
    /// 名前変更可能回数超過時
    /// </summary>
    public static string MenuChangeNameBeyondLimitPopupTitle {
        // The name-change limit popup is a title and message pair with no count of remaining
        // changes.
        get { return Get("TXT_MENU_CHANGE_NAME_BEYOND_LIMIT_TITLE"); }
    }

    /// <summary>
    /// 名前変更可能回数超過時
    /// </summary>
    public static string MenuChangeNameBeyondLimitPopupMsg {
        get { return Get("TXT_MENU_CHANGE_NAME_BEYOND_LIMIT_MSG"); }
    }

    /// <summary>
    /// データ引継ぎ用ポップアップ
    /// </summary>
    public static string MenuPopupCopyTitle {
        // The data-copy popup is a title and message pair. The codes themselves are placed by
        // MenuMailToMsg below, not here.
        get { return Get("TXT_MENU_POPUP_COPY_TITLE"); }
    }

    /// <summary>
    /// データ引継ぎ用ポップアップ
    /// </summary>
    public static string MenuPopupCopyMsg {
        get { return Get("TXT_MENU_POPUP_COPY_MSG"); }
    }

    /// <summary>
    /// メール本文
    /// </summary>
    public static string MenuMailToMsg(string userCode, string pwd)
    {
        // userCode, then pwd, both strings, go into the mail body. Format runs before the newline
        // replacement, so a backslash-n inside either value would also become a line break.
        return Format("TXT_MENU_MAIL_TO_MSG", userCode, pwd);
    }

    /// <summary>
    /// 発行されたパスワードとユーザコードを記載したポップアップ
    /// </summary>
    public static string MenuPopupPasswordTitle {
        get { return Get("TXT_MENU_DATA_TRANSFER_TITLE"); }
    }

    /// <summary>
    /// 発行されたパスワードとユーザコードを記載したポップアップ
    /// </summary>
    public static string MenuPopupPasswordMsg {
        get { return Get("TXT_MENU_DATA_TRANSFER_MSG"); }
    }

    /// <summary>
    /// クレジット>キャンペーンコード入力画面のキャンペーン期間表示
    /// </summary>
    public static string MenuCampaginCodeEndDate(int year, int month, int day)
    {
        // year, month and day are three ints in that order. No date type is involved, so the
        // values are placed exactly as given.
        return Format("TXT_CAMPAIGN_CODE_END_DATE", year, month, day);
    }

    /// <summary>
    /// 共有
    /// </summary>
    public static string MenuShareTitle {
        get { return Get("TXT_MENU_SHARE_TITLE"); }
    }

    /// <summary>
    /// 共有
    /// </summary>
    public static string MenuShareMsg(int userCode, string appStoreUrl, string googlePlayUrl)
    {
        // userCode is an int here, unlike the string userCode in MenuMailToMsg. The two store
        // links follow in order, appStoreUrl then googlePlayUrl.
        return Format("TXT_MENU_SHARE_MSG", userCode, appStoreUrl, googlePlayUrl);
    }

    /// <summary>
    /// キャンペーンコードを使用したユーザ向け
    /// </summary>
    public static string MenuCampaginCodeReceiveGiftPopupTitle {
        // Gift popups for campaign-code users and invite-ID users, each a title and message pair
        // without slots.
        get { return Get("TXT_MENU_CAMPAIGN_CODE_RECEIVE_GIFT_POPUP_TITLE"); }
    }

    /// <summary>
    /// キャンペーンコードを使用したユーザ向け
    /// </summary>
    public static string MenuCampaginCodeReceiveGiftPopupMsg {
        get { return Get("TXT_MENU_CAMPAIGN_CODE_RECEIVE_GIFT_POPUP_MSG"); }
    }

    /// <summary>
    /// 招待用IDを入力したユーザ
    /// </summary>
    public static string MenuFriendInviteReceiveGiftPopupTitle {
        get { return Get("TXT_MENU_FRIEND_INVITE_RECEIVE_GIFT_POPUP_TITLE"); }
    }

    /// <summary>
    ///  招待用IDを入力したユーザ
    /// </summary>
    public static string MenuFriendInviteReceiveGiftPopupMsg {
        get { return Get("TXT_MENU_FRIEND_INVITE_RECEIVE_GIFT_POPUP_MSG"); }
    }

    /// <summary>
    /// コード発行完了ポップアップ
    /// </summary>
    public static string MenuDataTransferPwdPublishMailTitle {
        get { return Get("TXT_MENU_DATA_TRANSFER_PWD_PUBLISH_MAIL_TITLE"); }
    }

    /// <summary>
    ///  コード発行完了ポップアップ
    /// </summary>
    public static string MenuDataTransferPwdPublishMailMsg(string userCode, string pwd)
    {
        // Same two arguments as MenuMailToMsg in the same order, under a different key for the
        // publish-complete popup.
        return Format("TXT_MENU_DATA_TRANSFER_PWD_PUBLISH_MAIL_MSG", userCode, pwd);
    }

    /// <summary>
    /// データ引継ぎ完了ポップアップ
    /// </summary>
    public static string MenuDataTransferPopupSuccessTitle {
        // Transfer success and input-error popups are title and message pairs with no slots.
        get { return Get("TXT_MENU_DATA_TRANSFER_POPUP_SUCCESS_TITLE"); }
    }

    /// <summary>
    ///  データ引継ぎ完了ポップアップ
    /// </summary>
    public static string MenuDataTransferPopupSuccessMsg {
        get { return Get("TXT_MENU_DATA_TRANSFER_POPUP_SUCCESS_MSG"); }
    }

    /// <summary>
    /// データ引継ぎ時の入力エラー
    /// </summary>
    public static string MenuDataTransferInputErrorTitle {
        get { return Get("TXT_MENU_DATA_TRANSFER_POPUP_INPUT_ERROR_TITLE"); }
    }

    /// <summary>
    ///  データ引継ぎ時の入力エラー
    /// </summary>
    public static string MenuDataTransferInputErrorMsg {
        get { return Get("TXT_MENU_DATA_TRANSFER_POPUP_INPUT_ERROR_MSG"); }
    }

    /// <summary>
    /// Facebook登録のタイトル
    /// </summary>
    public static string FBRegistTitle {
        // Registration and release texts for external accounts come in title, message and confirm
        // triples. The FB set and the NG set below have this shape; the YID set has only a title
        // and message.
        get { return Get("TXT_FB_REGIST_TITLE"); }
    }

    /// <summary>
    /// Facebook登録のメッセージ
    /// </summary>
    public static string FBRegistMsg {
        get { return Get("TXT_FB_REGIST_MSG"); }
    }

    /// <summary>
    /// Facebook登録のコンファーム
    /// </summary>
    public static string FBRegistConfirm {
        get { return Get("TXT_FB_REGIST_CONFIRM"); }
    }

    /// <summary>
    /// Facebook解除のタイトル
    /// </summary>
    public static string FBReleaseTitle {
        get { return Get("TXT_FB_RELEACE_TITLE"); }
    }

    /// <summary>
    /// Facebook解除のメッセージ
    /// </summary>
    public static string FBReleaseMsg {
        get { return Get("TXT_FB_RELEACE_MSG"); }
    }

    /// <summary>
    /// Facebook解除のコンファム
    /// </summary>
    public static string FBReleaseConfirm {
        get { return Get("TXT_FB_RELEACE_CONFIRM"); }
    }

    /// <summary>
    /// ライン登録のタイトル
    /// </summary>
    public static string NGRegistTitle {
        get { return Get("TXT_NG_REGIST_TITLE"); }
    }

    /// <summary>
    /// ライン登録のメッセージ
    /// </summary>
    public static string NGRegistMsg {
        get { return Get("TXT_NG_REGIST_MSG"); }
    }

    /// <summary>
    /// ライン登録のコンファーム
    /// </summary>
    public static string NGRegistConfirm {
        get { return Get("TXT_NG_REGIST_CONFIRM"); }
    }

    /// <summary>
    /// ライン解除のタイトル
    /// </summary>
    public static string NGReleaseTitle {
        get { return Get("TXT_NG_RELEACE_TITLE"); }
    }

    /// <summary>
    /// ライン解除のメッセージ
    /// </summary>
    public static string NGReleaseMsg {
        get { return Get("TXT_NG_RELEACE_MSG"); }
    }

    /// <summary>
    /// ライン解除のコンファーム
    /// </summary>
    public static string NGReleaseConfirm {
        get { return Get("TXT_NG_RELEACE_CONFIRM"); }
    }

    /// <summary>
    /// YID登録のタイトル
    /// </summary>
    public static string YIDRegistTitle {
        get { return Get("TXT_YID_REGIST_TITLE"); }
    }

    /// <summary>
    /// YID登録のメッセージ
    /// </summary>
    public static string YIDRegistMsg {
        get { return Get("TXT_YID_REGIST_MSG"); }
    }

    /// <summary>
    /// タイトルへ戻るタイトル
    /// </summary>
    public static string ReturnTitleTitle {
        // The return-to-title confirmation is a title and message pair with no arguments.
        get { return Get("TXT_RETURN_TITLE_TITLE"); }
    }

    /// <summary>
    /// タイトルへ戻るメッセージ
    /// </summary>
    public static string ReturnTitleMsg {
        get { return Get("TXT_RETURN_TITLE_MSG"); }
    }

    /// <summary>
    /// 先生から
    /// </summary>
    public static string GiftBoxSendFromTeacher(int num)
    {
        // num is an int slot for the teacher sender line. GiftBoxSendFromStudent below takes a
        // string username instead, so the two lines are built from different argument types.
        return Format("TXT_GIFTBOX_SEND_FROM_TEACHER", num);
    }

    /// <summary>
    /// 生徒から
    /// </summary>
    public static string GiftBoxSendFromStudent(string username)
    {
        return Format("TXT_GIFTBOX_SEND_FROM_USER", username);
    }

    /// <summary>
    /// X日前
    /// </summary>
    public static string GiftBoxReceiveDate(int interval)
    {
        // interval is a count placed as given, such as 3. No date arithmetic happens in this
        // method.
        return Format("TXT_GIFTBOX_RECEIVE_DATE", interval);
    }

    /// <summary>
    /// ボックスの説明（生徒視点）
    /// </summary>
    public static string GiftBoxInstructionInStudent {
        // Student-view and teacher-view instructions are separate keys, and neither takes an
        // argument.
        get { return Get("TXT_GIFTBOX_INSTRUCTION_STUDENT"); }
    }

    /// <summary>
    /// ボックスの説明（教師視点）
    /// </summary>
    public static string GiftBoxInstructionInTeacher {
        get { return Get("TXT_GIFTBOX_INSTRUCTION_TEACHER"); }
    }

    /// <summary>
    /// 全部受け取るボタン流用
    /// </summary>
    public static string GiftBoxReceiveAllButton {
        get { return Get("TXT_GIFTBOX_RECEIVE_ALL_BUTTON"); }
    }

    /// <summary>
    /// 受取るボタン流用
    /// </summary>
    public static string GiftBoxReceiveButton {
        get { return Get("TXT_GIFTBOX_RECEIVE_BUTTON"); }
    }

    /// <summary>
    /// ボックスの受取限界ポップアップ（タイトルだけ共通）
    /// </summary>
    public static string GiftBoxPopupItemLimitTitle {
        get { return Get("TXT_GIFTBOX_POPUP_ITEM_LIMIT_TITLE"); }
    }

    /// <summary>
    /// 改行まではダイヤの時のポップアップ
    /// </summary>
    public static string GiftBoxPopupItemLimitMsg1 {
        // Msg1 and Msg2 are two parts of one popup message fetched separately. This class does not
        // join them.
        get { return Get("TXT_GIFTBOX_POPOP_ITEM_LIMIT_MSG_1"); }
    }

    /// <summary>
    /// 改行まではダイヤの時のポップアップ
    /// </summary>
    public static string GiftBoxPopupItemLimitMsg2 {
        get { return Get("TXT_GIFTBOX_POPOP_ITEM_LIMIT_MSG_2"); }
    }

    /// <summary>
    /// （限界を超過してダイヤを受け取る時）
    /// </summary>
    public static string GiftBoxPopupItemLimitOverAll {
        // The all and part over-limit texts are fixed alternatives. The choice between them is
        // made outside this class.
        get { return Get("TXT_GIFTBOX_POPUP_ITEM_LIMIT_OVER_ALL"); }
    }

    /// <summary>
    /// （ダイヤじゃないアイテムが受け取れる時）
    /// </summary>
    public static string GiftBoxPopupItemLimitOverPart {
        get { return Get("TXT_GIFTBOX_POPUP_ITEM_LIMIT_OVER_PART"); }
    }

    /// <summary>
    /// ボックス受取期限終了
    /// </summary>
    public static string GiftBoxPopupPeriodEnd {
        get { return Get("TXT_GIFTBOX_POPUP_PERIOD_END"); }
    }

    /// <summary>
    /// 受け取りエラー
    /// </summary>
    public static string GiftBoxPopupRecieveError {
        get { return Get("TXT_GIFTBOX_POPUP_RECIEVE_ERROR"); }
    }

    /// <summary>
    /// 単位
    /// </summary>
    public static string GiftTimeSpanTitle {
        get { return Get("TXT_GIFT_TIME_SPAN_TITLE"); }
    }

    /// <summary>
    /// プレゼント送信ポップアップ見出
    /// </summary>
    public static string GiftPopupSendGiftTitle {
        get { return Get("TXT_GIFT_POPUP_SEND_GIFT_TITLE"); }
    }

    /// <summary>
    /// プレゼント送信ポップアップ
    /// </summary>
    public static string GiftPopupSendGiftMsg(string friendName)
    {
        // friendName fills the gift popup message. GiftPopupSendMsg below takes the same argument
        // under a different key.
        return Format("TXT_GIFT_POPUP_SEND_GIFT_MSG", friendName);
    }

    /// <summary>
    /// 送信ポップアップ見出
    /// </summary>
    public static string GiftPopupSendTitle {
        get { return Get("TXT_GIFT_POPUP_SEND_TITLE"); }
    }

    /// <summary>
    /// 送信ポップアップ
    /// </summary>
    public static string GiftPopupSendMsg(string friendName)
    {
        return Format("TXT_GIFT_POPUP_SEND_MSG", friendName);
    }

    // 進化・exチェンジ時確認画面
    public static string PowerUpOrEvolutionConfirmTitle(string typeName)
    {
        // typeName appears in both this title and the message below. Passing the same value to
        // both keeps the two texts consistent.
        return Format("TXT_POWERUP_OR_EVOLUTION_CONFIRM_TITLE", typeName);
    }

    // 進化・exチェンジ時確認画面
    public static string PowerUpOrEvolutionConfirmMsg(string equipmentName, int level, string typeName)
    {
        // equipmentName, level and typeName are passed in that order. The int level is boxed
        // together with the two strings into one object array.
        return Format("TXT_POWERUP_OR_EVOLUTION_CONFIRM_MSG", equipmentName, level, typeName);
    }

    // 「回復」テキスト
    public static string ItemTypeNameHeath {
        // Four fixed item type names, each a plain lookup with no slot.
        get { return Get("TXT_ITEM_TYPE_NAME_HEATH"); }
    }

    // 「進化する」テキスト
    public static string ItemTypeNameEvolution {
        get { return Get("TXT_ITEM_TYPE_NAME_EVOLUTION"); }
    }

    // 「価値」テキスト
    public static string ItemTypeNameValue {
        get { return Get("TXT_ITEM_TYPE_NAME_VALUE"); }
    }

    // 「パワーアップ」テキスト
    public static string ItemTypeNamePowerup {
        get { return Get("TXT_ITEM_TYPE_NAME_POWER_UP"); }
    }

    // スキル回復薬テキスト
    public static string ItemSkillRecoveryName {
        // Recovery item names and the detail text are separate keys. The stamina detail is not
        // covered by a member here.
        get { return Get("TXT_ITEM_SKILL_RECOVERY_NAME"); }
    }

    // スタミナ回復薬テキスト
    public static string ItemStaminaRecoveryName {
        get { return Get("TXT_ITEM_STAMINA_RECOVERY_NAME"); }
    }

    // スキル回復薬詳細テキスト
    public static string ItemSkillRecoveryDetailInfo {
        get { return Get("TXT_ITEM_SKILL_RECOVERY_DETAIL_INFO"); }
    }

    // メンテボーナス獲得時タイトルテキスト
    public static string MaintenancePopupReceiveTitle {
        get { return Get("TXT_MAINTENANCE_POPUP_RECEIVE_ALL_TITLE"); }
    }

    // メンテボーナス獲得時テキスト
    public static string MaintenancePopupReceiveMsg(int number)
    {
        // number fills the count in the maintenance bonus message. The title above has no slot.
        return Format("TXT_MAINTENANCE_POPUP_RECEIVE_ALL_MSG", number);
    }

    // クローバーテキスト
    public static string MonthlyCloverCompletedMsg(string cloverName, int number, string rewardName)
    {
        // cloverName, number and rewardName are mixed types placed in declared order.
        return Format("TXT_GET_CLOVER_REWARD_MSG", cloverName, number, rewardName) ;
    }

    // デイリーボード
    // ダイヤボーナスをゲット
    public static string  DailyBoardTaskCompletedDiamond(int dia)
    {
        // The three task-completed currency messages each take one int amount. Only the key
        // differs between them.
        return Format("TXT_DAILY_BOARD_TASK_COMPLETED_DIAMOND", dia);
    }

    // デイリーボード
    // コインボーナスをゲット
    public static string DailyBoardTaskCompletedCoin(int coin)
    {
        return Format("TXT_DAILY_BOARD_TASK_COMPLETED_COIN", coin);
    }

    // デイリーボード
    // フレンドポイントをゲット
    public static string DailyBoardTaskCompletedFriendPoint(int point)
    {
        return Format("TXT_DAILY_BOARD_TASK_COMPLETED_FRIEND", point);
    }

    // デイリーボード
    // 全てデイリータスクを終了し、○月の月間クエストが見れるようになった！
    public static string DailyBoardMonthlyRequest(int month)
    {
        // month is a plain int placed into the text, such as 4. No month name is looked up here.
        return Format("TXT_DAILY_BOARD_MONTHLY_QUEST", month);
    }
    
    // デイリーボード
    // ミニゲームを○回プレイしよう
    public static string DailyBoardTaskMission(int num)
    {
        // The task goal methods take the target count num, and each reads the key for its task
        // kind.
        return Format("TXT_DAILY_BOARD_TASK_PLAY_MISSION", num);
    }

    // デイリーボード
    // エールを○回送ろう
    public static string DailyBoardTaskYell(int num)
    {
        return Format("TXT_DAILY_BOARD_TASK_SEND_YELL", num);
    }
    
    // デイリーボード
    // みんなにプレゼントを○回送ろう
    public static string DailyBoardTaskPresent(int num)
    {
        return Format("TXT_DAILY_BOARD_TASK_PRESENT", num);
    }

    // ミニイベント開催中ポップアップ
    // ＜＜＜○○○○○○○○＞＞＞開催中！　期間：△月△日（火）△（時）まで
    public static string DailyMiniEventPopupMsg(string name, string param)
    {
        // name and param are both strings. The period wording in param arrives already built,
        // because no date values reach this method.
        return Format("TXT_DAILY_MINI_EVENT_POPUP_MSG", name, param);
    }

    // デイリーボード
    // 「＜○○○○○＞をＧＥＴ！」
    public static string DailyBoardTaskCompletedItem(string name, int num)
    {
        // The item, piece, medal and avatar completion messages share the (string name, int num)
        // signature. The same values passed to each give text that differs only by key.
        return Format("TXT_DAILY_BOARD_TASK_COMPLETED_ITEM", name, num);
    }

    // デイリーボード
    // ＜＜＜○○○○○○○○＞＞＞のパーツ×○個獲得！
    public static string DailyBoardTaskCompletedPiece(string name, int num)
    {
        return Format("TXT_DAILY_BOARD_TASK_COMPLETED_PIECE", name, num);
    }

    // デイリーボード
    // ＜＜＜○○○○○○○○＞＞＞ｘ○個！
    public static string DailyBoardTaskCompletedMedal(string name, int num)
    {
        return Format("TXT_DAILY_BOARD_TASK_COMPLETED_MEDAL", name, num);
    }

    // デイリーボード
    // ＜＜＜○○○○○○○○＞＞＞ｘ○個！
    public static string DailyBoardTaskCompletedAvatar(string name, int num)
    {
        return Format("TXT_DAILY_BOARD_TASK_COMPLETED_AVATAR", name, num);
    }

    // カタログクエスト　達成時
    public static string CatalogQuestPopupCompletedTitle {
        // Catalog quest completion title. The generic message takes a name and count; the coin and
        // friend-point variants take a count only.
        get { return Get("TXT_CATALOG_QUEST_POP_UP_COMPLETED_TITLE"); }
    }

    // カタログクエスト　達成時
    public static string CatalogQuestPopupCompletedMsg(string name, int count)
    {
        return Format("TXT_CATALOG_QUEST_POP_UP_COMPLETED_MSG", name, count);
    }

    // カタログクエスト　達成時（コイン）
    public static string CatalogQuestPopupCompletedMsgCoin(int count)
    {
        return Format("TXT_CATALOG_QUEST_POP_UP_COMPLETED_MSG_COIN", count);
    }

    // カタログクエスト　達成時（フレンドポイント）
    public static string CatalogQuestPopupCompletedMsgFriend(int count)
    {
        return Format("TXT_CATALOG_QUEST_POP_UP_COMPLETED_MSG_FRIEND", count);
    }

    // カタログクエスト
    public static string CatalogQuestPopupErrorFailedTitle {
        // Failure title and message for the catalog quest, both fixed.
        get { return Get("TXT_CATALOG_QUEST_POP_UP_ERROR_FAILED_TITLE"); }
    }

    // カタログクエスト
    public static string CatalogQuestPopupErrorFailedMsg {
        get { return Get("TXT_CATALOG_QUEST_POP_UP_ERROR_FAILED_MSG"); }
    }

    // ＜＜＜○○○○○○○＞＞＞より
    public static string NotificationStudentName(string name)
    {
        // name fills the sender line. The notification getters after it carry no slot, so any name
        // they show is not inserted here.
        return Format("TXT_NOTIFICATION_STUDENT_NAME", name);
    }

    // *＜＜＜○○○○○○○＞＞＞より　＜＜＜○○○○○○○＞＞＞　をプレゼント
    public static string NotificationStudentGift {
        get { return Get("TXT_NOTIFICATION_STUDENT_GIFT"); }
    }

    // ＜＜＜○○○○○○○＞＞＞よりエールが届いています
    public static string NotificationStudentYell {
        get { return Get("TXT_NOTIFICATION_STUDENT_YELL"); }
    }

    // ＜＜＜○○○○○○○＞＞＞よりフレンドリクエストがあります
    public static string NotificationStudentRequest {
        get { return Get("TXT_NOTIFICATION_STUDENT_REQUEST"); }
    }

    // ＜＜＜○○○○○○○＞＞＞よりフレンドリクエスト承認のお知らせ
    public static string NotificationStudentConfirmed {
        get { return Get("TXT_NOTIFICATION_STUDENT_CONFIRMED"); }
    }

    // ＜＜＜○○○○○○○＞＞＞よりフレンドリクエスト拒否のお知らせ
    public static string NotificationStudentRefused {
        get { return Get("TXT_NOTIFICATION_STUDENT_REFUSED"); }
    }

    // 学校からのお知らせ詳細 タイトル
    public static string NotificationSchoolDetailTitle {
        // The school and event detail titles are fixed lookups.
        get { return Get("TXT_NOTIFICATION_SCHOOL_DETAIL_TITLE"); }
    }

    // イベントのお知らせ詳細 タイトル
    public static string NotificationEventDetailTitle {
        get { return Get("TXT_NOTIFICATION_EVENT_DETAIL_TITLE"); }
    }

    // ＜＜＜○○○○○○○＞＞＞より
    public static string NotificationStudentPersuade {
        get { return Get("TXT_NOTIFICATION_STUDENT_PERSUADE"); }
    }

    // ＜＜＜○○○○○○○＞＞＞より
    public static string NotificationStudentCircleRequest {
        get { return Get("TXT_NOTIFICATION_STUDENT_CIRCLE_REQUEST"); }
    }

    // ゲーム内の「利用規約」
    public static string LawAgreementTitle {
        // Agreement title, read like every other fixed text.
        get { return Get("TXT_LAW_AGREEMENT_TITLE"); }
    }

    // アップデート
    public static string UpdatePopupTitle {
        // Update popup title, with big and small messages as separate fixed texts. Nothing here
        // decides which size applies.
        get { return Get("TXT_UPDATE_TITLE"); }
    }

    // （大型）
    public static string BigUpdateMessage {
        get { return Get("TXT_BIG_UPDATE_MESSAGE"); }
    }

    // 小型
    public static string SmallUpdateMessage {
        get { return Get("TXT_SMALL_UPDATE_MESSAGE"); }
    }

    //  メンテナンスのタイトル発生
    public static string MaintenaceTitle {
        // Maintenance title and message, both fixed.
        get { return Get("TXT_MAINTENANCE_TITLE"); }
    }

    //  メンテナンスのメッセージ発生
    public static string MaintenaceMessage {
        get { return Get("TXT_MAINTENANCE_MESSAGE"); }
    }

    //年\n月\n日
    public static string DateTimeFormart(int year, int month, int day)
    {
        // year, month and day are placed as three separate ints, so the date is not validated
        // here.
        return Format("TXT_DATE_TIME", year, month, day);
    }

    //協力Missionに転送出来ない場合
    public static string RoomJumpError {
        // Fixed error text with no room name. RoomErrorFull below is the variant that names the
        // room.
        get { return Get("TXT_ROOM_JUMP_ERROR"); }
    }

    //マニピュレート画面  施設名
    public static string RoomTitle {
        get { return Get("TXT_ROOM_TITLE"); }
    }

    //施設名
    public static string RoomChoiceMsg(string roomName)
    {
        // roomName fills the only slot. RoomChoiceUserMsg below adds a user name before it.
        return Format("TXT_ROOM_CHOICE_MSG", roomName);
    }

    // 選択ポップアップ エールの文言
    public static string RoomChoiceUserMsg(string name, string roomName)
    {
        // name goes first and roomName second. Reversing them swaps the two strings in the
        // message.
        return Format("TXT_ROOM_CHOICE_USER_MSG", name, roomName);
    }

    //選択ポップアップ　異常文言　人数制応
    public static string RoomErrorFull(string roomName)
    {
        // roomName fills the full-room error. The other room errors below have no slot.
        return Format("TXT_ROOM_ERROR_FULL", roomName);
    }

    //異常　施設との接続が終了している
    public static string RoomErrorLogout {
        get { return Get("TXT_ROOM_ERROR_LOGOUT"); }
    }

    //異常　通信失敗
    public static string RoomErrorTransmission {
        get { return Get("TXT_ROOM_ERROR_TRANSMISSION"); }
    }

    //異常　その他のエラー
    public static string RoomErrorAnother {
        get { return Get("TXT_ROOM_ERROR_ANOTHER"); }
    }

    //異常　部屋が見つからない
    public static string RoomErrorNotFound {
        get { return Get("TXT_ROOM_ERROR_NOT_FOUND"); }
    }

    // データ引継ぎ画面
    //ポップアップ
    public static string TitlePopupMenuTitle {
        // Title screen popups: a menu title, then repair, transfer and cache popups, each with
        // title, message and confirm getters. The transfer popup also has a missing-input message.
        get { return Get("TXT_TITLE_POPUP_MENU_TITLE"); }
    }

    //データレパーポップアップ title
    public static string TitlePopupDataRepairTitle {
        get { return Get("TXT_TITLE_POPUP_DATA_REPAIR_TITLE"); }
    }

    //データレパーポップアップ　メッセージ
    public static string TitlePopupDataRepairMsg {
        get { return Get("TXT_TITLE_POPUP_DATA_REPAIR_MSG"); }
    }

    //データレパーポップアップ　選択肢
    public static string TitlePopupDataRepairConfirm {
        get { return Get("TXT_TITLE_POPUP_DATA_REPAIR_CONFIRM"); }
    }

    //データ移行ポップアップ
    public static string TitlePopupDataTransferTitle {
        get { return Get("TXT_TITLE_POPUP_DATA_TRANSFER_TITLE"); }
    }

    //データ移行ポップアップ　メッセージ
    public static string TitlePopupDataTransferMsg {
        get { return Get("TXT_TITLE_POPUP_DATA_TRANSFER_MSG"); }
    }

    //データ移行ポップアップ　選択肢
    public static string TitlePopupDataTransferConfirm {
        get { return Get("TXT_TITLE_POPUP_DATA_TRANSFER_CONFIRM"); }
    }

    //データ移行ポップアップ　空白が有る時
    public static string TitlePopupDataTransferMissing {
        get { return Get("TXT_TITLE_POPUP_DATA_TRANSFER_MISSING"); }
    }

    //データキャッシュポップアップ
    public static string TitlePopupDataCacheTitle {
        get { return Get("TXT_TITLE_POPUP_DATA_CASH_TITLE"); }
    }

    //データキャッシュポップアップ　メッセージ
    public static string TitlePopupDataCacheMsg {
        get { return Get("TXT_TITLE_POPUP_DATA_CASH_MSG"); }
    }

    //データキャッシュポップアップ　選択肢
    public static string TitlePopupDataCacheConfirm {
        get { return Get("TXT_TITLE_POPUP_DATA_CASH_CONFIRM"); }
    }

    public static string TitleLoginBonusMonthlyPackTitle {
        // From here on, most members carry no summary and follow the same single-key lookup. The
        // monthly pack login bonus comes as a title and message pair.
        get { return Get("TXT_TITLE_LOGIN_BONUS_MONTHLYPACK_TITLE"); }
    }

    public static string TitleLoginBonusMonthlyPackMsg {
        get { return Get("TXT_TITLE_LOGIN_BONUS_MONTHLYPACK_MSG"); }
    }

    public static string ReviewButtonGo {
        // Review popup: go and pass button labels plus a title and message.
        get { return Get("TXT_REVIEW_BUTTON_GO"); }
    }

    public static string ReviewButtonPass {
        get { return Get("TXT_REVIEW_BUTTON_PASS"); }
    }

    public static string ReviewPopupTitle {
        get { return Get("TXT_REVIEW_POPUP_TITLE"); }
    }

    public static string ReviewPopupMsg {
        get { return Get("TXT_REVIEW_POPUP_MSG"); }
    }

    public static string PaintBonusMessage {
        // The bonus and recovery messages through SkillRecoveryMedicine are fixed text with no
        // amounts.
        get { return Get("TXT_PAINT_BONUS"); }
    }

    public static string MonthlyNormaMessage {
        get { return Get("TXT_QUOTA_BONUS"); }
    }

    public static string StaminaMessage {
        get { return Get("TXT_STAMINA_MESSAGE"); }
    }

    public static string SkillRecoveryMessage {
        get { return Get("TXT_SKILL_RECOVERY_MESSAGE"); }
    }

    public static string GotoShop {
        get { return Get("TXT_GOTO_SHOP"); }
    }

    public static string StaminaMedicine {
        get { return Get("TXT_STAMINA_MEDICINE"); }
    }

    public static string SkillRecoveryMedicine {
        get { return Get("TXT_SKILL_RECOVERY_MEDICINE"); }
    }

    public static string PlaytimeTitle {
        // Playtime title and description, both fixed.
        get { return Get("TXT_PLAYTIME"); }
    }

    public static string PlaytimeDescription {
        get { return Get("TXT_PLAYTIME_DESCRIPTION"); }
    }

    public static string GameLevelTitle(string name)
    {
        // name fills the game level title. GameLevelMsg below is the fixed body.
        return Format("TXT_GAME_LEVEL_TITLE", name);
    }

    public static string GameLevelMsg {
        get { return Get("TXT_GAME_LEVEL_MSG"); }
    }

    public static string Confirm {
        // Generic confirm label, stored separately from OkButton and from each feature's own
        // confirm keys.
        get { return Get("TXT_CONFIRM"); }
    }

    public static string AboutParamTitle {
        // About-parameter texts: a heading, then one getter each for HP, luck, tech and power.
        get { return Get("TXT_ABOUT_PARAM"); }
    }

    public static string AboutParamHP {
        get { return Get("TXT_ABOUT_HP"); }
    }

    public static string AboutParamLuck {
        get { return Get("TXT_ABOUT_LUCK"); }
    }

    public static string AboutParamTech {
        get { return Get("TXT_ABOUT_TECH"); }
    }

    public static string AboutParamPower {
        get { return Get("TXT_ABOUT_POWER"); }
    }

    public static string CollectAgain {
        // Fixed prompts with no count or item name.
        get { return Get("TXT_COLLECT_AGAIN"); }
    }

    public static string FitPieceMessage {
        get { return Get("TXT_FIT_PIECE_MESSAGE"); }
    }

    public static string YellTitle {
        // Yell title and message plus two lines for points and the remaining count. None takes a
        // number.
        get { return Get("TXT_YELL_TITLE"); }
    }

    public static string YellMessage {
        get { return Get("TXT_YELL_MESSAGE"); }
    }

    public static string YellGetPoint {
        get { return Get("TXT_YELL_GET_POINT"); }
    }

    public static string YellGetRemain {
        get { return Get("TXT_YELL_GET_REMAIN"); }
    }

    public static string GetItem {
        // Fixed item-get and quota-complete texts.
        get { return Get("TXT_ITEM_GET"); }
    }

    public static string QuotaComplete {
        get { return Get("TXT_QUOTA_COMPLETE"); }
    }

    public static string SellItemMessage(int coin)
    {
        // coin is the amount received, placed into the one slot.
        return Format("TXTF_CLOSET_SELL_SUCCESS_MSG", coin);
    }

    public static string AppealMarkGetTitle {
        get { return Get("TXT_APPEAL_MARK_GET_TITLE"); }
    }

    public static string AppealMarkGet(string name)
    {
        // name fills the appeal mark line shown under AppealMarkGetTitle.
        return Format("TXT_APPEAL_MARK_GET", name);
    }

    public static string ContactTitle {
        // Contact title and message, both fixed.
        get { return Get("TXT_CONTACT_TITLE"); }
    }

    public static string ContactMsg {
        get { return Get("TXT_CONTACT_MSG"); }
    }

    public static string DataDownloadTitle {
        get { return Get("TXT_DATA_DOWNLOAD_TITLE"); }
    }

    public static string DataDownloadMsg(string need)
    {
        // need is a string, so the value arrives already formatted before it is placed.
        return Format("TXT_DATA_DOWNLOAD_MSG", need);
    }

    public static string TomorrowPopupTitle {
        // The tomorrow popup and the prerelease guide are fixed texts.
        get { return Get("TXT_BECOMES_TOMORROW_POPUP_TITLE"); }
    }

    public static string TomorrowPopupMsg {
        get { return Get("TXT_BECOMES_TOMORROW_POPUP_MSG"); }
    }

    public static string PrereleaseEndGuide {
        get { return Get("TXT_PRERELEASE_END_GUIDE"); }
    }

    public static string HelpPopupTitle {
        // Help title and message, both fixed.
        get { return Get("TXT_HELP_TITLE"); }
    }

    public static string HelpPopupMsg {
        get { return Get("TXT_HELP_MSG"); }
    }

    public static string BetaSerialMailTitle {
        get { return Get("TXT_BETA_SERIAL_MAIL_TITLE"); }
    }

    public static string BetaSerialMailMsg(string id, string code)
    {
        // id, then code, both strings. The serial mail title above has no slot.
        return Format("TXT_BETA_SERIAL_MAIL_MSG", id, code);
    }

    public static string BetaSerialNowButton {
        // Now and later button labels for the serial popup.
        get { return Get("TXT_BETA_SERIAL_IMMEDIATELY_BUTTON"); }
    }

    public static string BetaSerialLaterButton {
        get { return Get("TXT_BETA_SERIAL_RESERVE_BUTTON"); }
    }

    public static string BetaSerialPopupAlertTitle {
        get { return Get("TXT_BETA_SERIAL_POPUP_ALERT_TITLE"); }
    }

    public static string BetaSerialPopupAlertMsg1 {
        // Two alert message parts under one alert title, fetched separately.
        get { return Get("TXT_BETA_SERIAL_POPUP_ALERT_MSG_1"); }
    }

    public static string BetaSerialPopupAlertMsg2 {
        get { return Get("TXT_BETA_SERIAL_POPUP_ALERT_MSG_2"); }
    }

    public static string CircleRequestTitle {
        // Circle request title. The two message variants below take the circle name.
        get { return Get("TXT_CIRCLE_REQUEST_TITLE"); }
    }

    public static string CircleRequestAutoMsg(string name)
    {
        // The auto and inspection request messages take the same name under different keys.
        // Picking between them happens outside this class.
        return Format("TXT_CIRCLE_REQUEST_AUTO_MSG", name);
    }

    public static string CircleRequestInspectionMsg(string name)
    {
        return Format("TXT_CIRCLE_REQUEST_INSPECTION_MSG", name);
    }

    public static string CircleRequestSuccessTitle {
        // Request success title and message, both fixed.
        get { return Get("TXT_CIRCLE_REQUEST_SUCCESS_TITLE"); }
    }

    public static string CircleRequestSuccessMsg {
        get { return Get("TXT_CIRCLE_REQUEST_SUCCESS_MSG"); }
    }

    public static string CircleCreateTitle {
        // Circle creation title, message and success texts are fixed.
        get { return Get("TXT_CIRCLE_CREATE_TITLE"); }
    }

    public static string CircleCreateMsg {
        get { return Get("TXT_CIRCLE_CREATE_MSG"); }
    }

    public static string CircleCreateSuccessTitle {
        get { return Get("TXT_CIRCLE_CREATE_SUCCESS_TITLE"); }
    }

    public static string CircleCreateSuccessMsg {
        get { return Get("TXT_CIRCLE_CREATE_SUCCESS_MSG"); }
    }

    public static string CircleMemberDeleteTitle {
        get { return Get("TXT_CIRCLE_MEMBER_DELETE_TITLE"); }
    }

    public static string CircleMemberDeleteMsg(int count)
    {
        // count is the number of members being removed. One key serves every count.
        return Format("TXT_CIRCLE_MEMBER_DELETE_MSG", count);
    }

    public static string CircleApplicantApprovalTitle {
        get { return Get("TXT_CIRCLE_APPLICANT_APPROVAL_TITLE"); }
    }

    public static string CircleApplicantApprovalMsg(string name)
    {
        // name fills the approval message for one applicant.
        return Format("TXT_CIRCLE_APPLICANT_APPROVAL_MSG", name);
    }

    public static string CircleApplicantDeleteTitle {
        get { return Get("TXT_CIRCLE_APPLICANT_DELETE_TITLE"); }
    }

    public static string CircleApplicantDeleteMsg(int count)
    {
        // Same single count shape as CircleMemberDeleteMsg, for applicants.
        return Format("TXT_CIRCLE_APPLICANT_DELETE_MSG", count);
    }

    public static string CircleOptionPolicyTitle {
        // Option policy and option request texts are title and message pairs.
        get { return Get("TXT_CIRCLE_OPTION_POLICY_TITLE"); }
    }

    public static string CircleOptionPolicyMsg {
        get { return Get("TXT_CIRCLE_OPTION_POLICY_MSG"); }
    }

    public static string CircleOptionRequestTitle {
        get { return Get("TXT_CIRCLE_OPTION_REQUEST_TITLE"); }
    }

    public static string CircleOptionRequestMsg {
        get { return Get("TXT_CIRCLE_OPTION_REQUEST_MSG"); }
    }

    public static string CirclePersuadeTitle {
        get { return Get("TXT_CIRCLE_PERSUADE_TITLE"); }
    }

    public static string CirclePersuadeMsg(string name)
    {
        // name fills the persuade message. Its success title and message below are fixed.
        return Format("TXT_CIRCLE_PERSUADE_MSG", name);
    }

    public static string CirclePersuadeSuccessTitle {
        get { return Get("TXT_CIRCLE_PERSUADE_SUCCESS_TITLE"); }
    }

    public static string CirclePersuadeSuccessMsg {
        get { return Get("TXT_CIRCLE_PERSUADE_SUCCESS_MSG"); }
    }

    public static string CircleErrorTitle {
        // Circle error title followed by many fixed error bodies, grouped by action: request,
        // create, member, applicant, option, global and persuade.
        get { return Get("TXT_CIRCLE_ERROR_TITLE"); }
    }

    public static string CircleErrorRequestJoined {
        get { return Get("TXT_CIRCLE_ERROR_REQUEST_JOINED"); }
    }

    public static string CircleErrorRequestSent {
        get { return Get("TXT_CIRCLE_ERROR_REQUEST_SENT"); }
    }

    public static string CircleErrorRequestMemberFull {
        get { return Get("TXT_CIRCLE_ERROR_REQUEST_MEMBER_FULL"); }
    }

    public static string CircleErrorRequestProhibition {
        get { return Get("TXT_CIRCLE_ERROR_REQUEST_PROHIBITION"); }
    }

    public static string CircleErrorRequestBreakup {
        get { return Get("TXT_CIRCLE_ERROR_REQUEST_BREAKUP"); }
    }

    public static string CircleErrorRequestCooltime(int hour, int minutes)
    {
        // hour, then minutes. A cooldown of 90 minutes would be passed as (1, 30), since only
        // whole hours and minutes are placed.
        return Format("TXT_CIRCLE_ERROR_REQUEST_COOLTIME", hour, minutes);
    }

    public static string CircleErrorApplicantCooltime(int hour, int minutes)
    {
        // The applicant cooldown uses the same (hour, minutes) pair under its own key.
        return Format("TXT_CIRCLE_ERROR_APPLICANT_COOLTIME", hour, minutes);
    }

    public static string CircleErrorCreateLack {
        // The create errors cover a shortfall, a blocked word and already-joined, each without
        // details filled in.
        get { return Get("TXT_CIRCLE_ERROR_CREATE_LACK"); }
    }

    public static string CircleErrorCreateNgword {
        get { return Get("TXT_CIRCLE_ERROR_CREATE_NGWORD"); }
    }

    public static string CircleErrorCreateJoined {
        get { return Get("TXT_CIRCLE_ERROR_CREATE_JOINED"); }
    }

    public static string CircleErrorMemberEventtime {
        get { return Get("TXT_CIRCLE_ERROR_MEMBER_EVENTTIME"); }
    }

    public static string CircleErrorMemberLeft {
        get { return Get("TXT_CIRCLE_ERROR_MEMBER_LEFT"); }
    }

    public static string CircleErrorApplicantJoined {
        get { return Get("TXT_CIRCLE_ERROR_APPLICANT_JOINED"); }
    }

    public static string CircleErrorApplicantNotPower {
        get { return Get("TXT_CIRCLE_ERROR_APPLICANT_NOT_POWER"); }
    }

    public static string CircleErrorOptionChangeNotPower {
        get { return Get("TXT_CIRCLE_ERROR_OPTION_CHANGE_NOT_POWER"); }
    }

    public static string CircleErrorOptionLeaveEventtime {
        get { return Get("TXT_CIRCLE_ERROR_OPTION_LEAVE_EVENTTIME"); }
    }

    public static string CircleErrorGlovalLeft {
        get { return Get("TXT_CIRCLE_ERROR_GLOVAL_LEFT"); }
    }

    public static string CircleErrorGlovalNotPower {
        get { return Get("TXT_CIRCLE_ERROR_GLOVAL_NOT_POWER"); }
    }

    public static string CircleErrorGlovalBreakup {
        get { return Get("TXT_CIRCLE_ERROR_GLOVAL_BREAKUP"); }
    }

    public static string CircleErrorPersuadeJoined {
        get { return Get("TXT_CIRCLE_ERROR_PERSUADE_JOINED"); }
    }

    public static string CircleErrorPersuadeLeft {
        get { return Get("TXT_CIRCLE_ERROR_PERSUADE_LEFT"); }
    }

    public static string CircleErrorPersuadeNotPower {
        get { return Get("TXT_CIRCLE_ERROR_PERSUADE_NOT_POWER"); }
    }

    public static string CircleErrorPersuadeBreakup {
        get { return Get("TXT_CIRCLE_ERROR_PERSUADE_BREAKUP"); }
    }

    public static string CircleLeaveTitle {
        // Leave confirmation and leave success, each a title and message pair.
        get { return Get("TXT_CIRCLE_LEAVE_TITLE"); }
    }

    public static string CircleLeaveMsg {
        get { return Get("TXT_CIRCLE_LEAVE_MSG"); }
    }

    public static string CircleLeaveSuccessTitle {
        get { return Get("TXT_CIRCLE_LEAVE_SUCCESS_TITLE"); }
    }

    public static string CircleLeaveSuccessMsg {
        get { return Get("TXT_CIRCLE_LEAVE_SUCCESS_MSG"); }
    }

    public static string CircleErrorPersuaded {
        get { return Get("TXT_CIRCLE_ERROR_PERSUADED"); }
    }

    public static string CirclePersuadeListSender(string name)
    {
        // name fills the sender line of a persuade list entry.
        return Format("TXT_CIRCLE_PERSUADE_LIST_SENDER", name);
    }

    public static string CirclePersuadeListRefusalTitle {
        get { return Get("TXT_CIRCLE_PERSUADE_LIST_REFUSAL_TITLE"); }
    }

    public static string CirclePersuadeListRefusalMsg(string name)
    {
        // The refusal message and refusal success message both take the same name under different
        // keys.
        return Format("TXT_CIRCLE_PERSUADE_LIST_REFUSAL_MSG", name);
    }

    public static string CirclePersuadeListRefusalSuccessTitle {
        get { return Get("TXT_CIRCLE_PERSUADE_LIST_REFUSAL_SUCCESS_TITLE"); }
    }

    public static string CirclePersuadeListRefusalSuccessMsg(string name)
    {
        return Format("TXT_CIRCLE_PERSUADE_LIST_REFUSAL_SUCCESS_MSG", name);
    }

    public static string CircleErrorEditLength {
        // Fixed length error. No limit value is filled in.
        get { return Get("TXT_CIRCLE_ERROR_EDIT_LENGTH"); }
    }

    public static string CircleEditConfirmTitle {
        // Edit confirm and edit success pairs, all fixed.
        get { return Get("TXT_CIRCLE_EDIT_CONFIRM_TITLE"); }
    }

    public static string CircleEditConfirmMsg {
        get { return Get("TXT_CIRCLE_EDIT_CONFIRM_MSG"); }
    }

    public static string CircleEditSuccessTitle {
        get { return Get("TXT_CIRCLE_EDIT_SUCCESS_TITLE"); }
    }

    public static string CircleEditSuccessMsg {
        get { return Get("TXT_CIRCLE_EDIT_SUCCESS_MSG"); }
    }

    public static string CircleSearchButton {
        // Search, create and edit-confirm button labels.
        get { return Get("TXT_CIRCLE_SEARCH_BUTTON"); }
    }

    public static string CircleCreateButton {
        get { return Get("TXT_CIRCLE_CREATE_BUTTON"); }
    }

    public static string CircleEditConfirmButton {
        get { return Get("TXT_CIRCLE_EDIT_CONFIRM_BUTTON"); }
    }

    public static string CircleTalkTitle {
        // Talk title and message, both fixed.
        get { return Get("TXT_CIRCLE_TALK_TITLE"); }
    }

    public static string CircleTalkMsg {
        get { return Get("TXT_CIRCLE_TALK_MSG"); }
    }

    public static string CircleErrorApplicantProhibition {
        get { return Get("TXT_CIRCLE_ERROR_APPLICANT_PROHIBITION"); }
    }

    public static string CircleErrorKeyWordLength {
        // The key-word and circle-ID length errors state no limit value.
        get { return Get("TXT_CIRCLE_ERROR_KEY_WORD_LENGTH"); }
    }

    public static string CircleErrorCircleIdLength {
        get { return Get("TXT_CIRCLE_ERROR_CIRCLE_ID_LENGTH"); }
    }

    public static string CircleProfileRequestTitle {
        // Profile request title and message, both fixed.
        get { return Get("TXT_CIRCLE_PROFILE_REQUEST_TITLE"); }
    }

    public static string CircleProfileRequestMsg {
        get { return Get("TXT_CIRCLE_PROFILE_REQUEST_MSG"); }
    }

    // マイルーム大福なげる系
    public static string MyRoomLikeSendTitle {
        // Send title for the room item. The message below builds its item name from a lookup.
        get { return Get("TXT_MYROOM_LIKE_SEND_TITLE"); }
    }

    public static string MyRoomLikeSendMsg(string a_RoomMasterName, int a_ItemAmount, int a_ItemType, int a_CanSendDayCount)
    {
        // a_ItemType is turned into a display name through Models.ItemTypeData.GetItemData before
        // formatting. The four values go in as room master name, amount, item name and day count,
        // in that order.
        return Format("TXT_MYROOM_LIKE_SEND_MSG", a_RoomMasterName, a_ItemAmount, Models.ItemTypeData.GetItemData(a_ItemType).name, a_CanSendDayCount);
    }

    public static string MyRoomLikeReceiveTitle {
        get { return Get("TXT_MYROOM_LIKE_RECEIVE_TITLE"); }
    }

    public static string MyRoomLikeReceiveMsg(int a_SendNum, int a_ItemAmount, int a_ItemType, int a_CanSendDayCount)
    {
        // Same a_ItemType lookup as MyRoomLikeSendMsg, but the first argument position holds the
        // int a_SendNum instead of a name.
        return Format("TXT_MYROOM_LIKE_RECEIVE_MSG", a_SendNum, a_ItemAmount, Models.ItemTypeData.GetItemData(a_ItemType).name, a_CanSendDayCount);
    }

    public static string MyRoomLikeReceiveMsgButItem(int a_SendNum)
    {
        // Only a_SendNum is passed, and no item type lookup is made, so this variant needs no item
        // data.
        return Format("TXT_MYROOM_LIKE_RECEIVE_LIMIT_OVER_MSG", a_SendNum);
    }

    // 広告確認ポップアップ
    public static string ADSTitle {
        // Ad confirmation popup: title, message, and yes and no labels.
        get { return Get("TXT_UNITY_ADS_TITLE"); }
    }

    // 広告確認ポップアップ
    public static string ADSMsg {
        get { return Get("TXT_UNITY_ADS_MSG"); }
    }

    // 広告確認ポップアップ
    public static string ADSButtonYes {
        get { return Get("TXT_UNITY_ADS_BUTTON_YES"); }
    }

    // 広告確認ポップアップ
    public static string ADSButtonNo {
        get { return Get("TXT_UNITY_ADS_BUTTON_NO"); }
    }

    // premium　エラータイトル
    public static string YPremiumErrorTitle {
        // Premium error, login and received texts are fixed lookups.
        get { return Get("TXT_PREMIUM_ERROR_TITLE"); }
    }

    // premium ログインタイトル
    public static string YPremiumLoginTitle {
        get { return Get("TXT_PREMIUM_LOGIN_TITLE"); }
    }

    // premium ログイン成功
    public static string YPremiumLoginSuccess {
        get { return Get("TXT_PREMIUM_LOGIN_SUCCESS"); }
    }

    // premium ログイン失敗
    public static string YPremiumLoginFailed {
        get { return Get("TXT_PREMIUM_LOGIN_FAIL"); }
    }

    // premium 経過日数
    public static string YPremiumRunningDays {
        get { return Get("TXT_PREMIUM_RUNNING DAYS"); }
    }

    // premium 受け取り済み
    public static string YPremiumErrorReceived {
        get { return Get("TXT_PREMIUM_ERROR_RECEIVED"); }
    }

    //プロフィール
    public static string SceneProfile {
        // From here the Scene getters read INDEX_ keys rather than TXT_ keys. They share Get, so
        // line breaks are converted the same way.
        get { return Get("INDEX_EDIT_PROFLIE"); }
    }

    //私のキャラ
    public static string SceneMyChara {
        get { return Get("INDEX_MY_CHARA"); }
    }

    //プレゼントBOX
    public static string SceneGiftBox {
        get { return Get("INDEX_GIFTBOX"); }
    }

    //その他
    public static string SceneMenu {
        get { return Get("INDEX_MENU"); }
    }

    //勉強道具
    public static string SceneMission {
        get { return Get("INDEX_MINIGAM"); }
    }

    //datatenso
    public static string SceneMenuDataTransferExplain {
        get { return Get("INDEX_MENU_DATA_TRANSFER_EXPLAIN"); }
    }

    //ビンゴ
    public static string SceneMissionBingo {
        // The mini game scene getters read keys named after other labels, such as TACTICS_BINGO.
        // Match them by key when editing.
        get { return Get("INDEX_MINIGAME_TACTICS_BINGO"); }
    }

    //キャンペーンコード
    public static string SceneMenuCampaignCode {
        get { return Get("INDEX_CAMPAIGN_CODE"); }
    }

    //カタログクエスト
    public static string SceneCatalogueQuest {
        get { return Get("INDEX_CATALOG_QUEST"); }
    }

    //クローゼット
    public static string SceneCloset {
        get { return Get("INDEX_CLOSET"); }
    }

    //Q&A
    public static string SceneMenuQA {
        get { return Get("INDEX_Q_and_A"); }
    }

    //copyright
    public static string SceneMenuCopyright {
        get { return Get("INDEX_COPYRIGHT"); }
    }

    //license
    public static string SceneMenuLicense {
        get { return Get("INDEX_RIGHTS_EXPRESSION"); }
    }

    //coupon
    public static string SceneCoupon {
        get { return Get("INDEX_COUPON"); }
    }

    //ganbo_campaign
    public static string SceneCampaign {
        get { return Get("INDEX_LOTTERY_CAMPAIGN"); }
    }

    //クレジット
    public static string SceneMenuCredit {
        get { return Get("INDEX_CREDIT"); }
    }

    //大富豪
    public static string SceneMissionDaifugo {
        get { return Get("INDEX_MINIGAME_WESTERN_MILLIONAIRE"); }
    }

    //data-tensoucomfirm
    public static string SceneMenuDataTransferConfirm {
        get { return Get("INDEX_MENU_DATA_TRANSFER_CONFIRM"); }
    }

    //data_tenso
    public static string SceneMenuDataTransfer {
        get { return Get("INDEX_MENU_DATA_TRANSFER"); }
    }

    public static string SceneMenuDataMig {
        // SceneMenuDataMig reads the beta serial index key, not a data transfer key.
        get { return Get("INDEX_BETA_SERIAL"); }
    }

    public static string SceneEvolution {
        get { return Get("INDEX_EVOLUTION"); }
    }

    public static string SceneEvolutionBase {
        get { return Get("INDEX_EVOLUTION_BASE"); }
    }

    //friend_inti
    public static string SceneMenuFriendInvite {
        get { return Get("INDEX_MENU_FRIEND_INVITE"); }
    }

    //friend_page
    public static string SceneFriendPage {
        get { return Get("INDEX_FRIEND"); }
    }

    public static string SceneGameLevel {
        get { return Get("INDEX_GAME_LEVEL"); }
    }

    // game_lebel_detail
    public static string SceneGameLevelDetail {
        get { return Get("INDEX_GAME_LEVEL_DETAIL"); }
    }

    public static string SceneProfilePresent {
        get { return Get("INDEX_PROFILE_PRESENT"); }
    }

    // diamond_pop
    public static string SceneMenuHaveDiamond {
        get { return Get("INDEX_ITEMIZE_DIAMOND"); }
    }

    //help
    public static string SceneMenuHelp {
        get { return Get("INDEX_HELP"); }
    }

    public static string SceneItem {
        get { return Get("INDEX_ITEM"); }
    }

    //ma_giru
    public static string SceneMissionMagical {
        get { return Get("INDEX_MINIGAME_MAGICAL_FIRE"); }
    }

    public static string SceneMuseum {
        // SceneMuseum reads the paint index key.
        get { return Get("INDEX_PAINT"); }
    }

    //マイルーム
    public static string SceneMyRoom {
        get { return Get("INDEX_MY_ROOM"); }
    }

    public static string SceneNotification {
        get { return Get("INDEX_NOTIFICATION"); }
    }

    //NGlist
    public static string SceneMenuNGList {
        get { return Get("INDEX_NG_LIST"); }
    }

    //option
    public static string SceneMenuOption {
        get { return Get("INDEX_OPTION"); }
    }

    //others
    public static string SceneMenuOthers {
        get { return Get("INDEX_OTHERS"); }
    }

    //パックマン
    public static string SceneMissionPacman {
        get { return Get("INDEX_MINIGAME_PACKMAN_HIGH_SCORE_BATTLE"); }
    }

    //data_tenso
    public static string SceneMenuPasswordCreate {
        get { return Get("INDEX_MENU_DATA_TRANSFER_ISSUE_PASSWORD"); }
    }

    public static string ScenePowerUp {
        get { return Get("INDEX_POWER_UP"); }
    }

    public static string ScenePowerUpBase {
        get { return Get("INDEX_POWER_UP_BASE"); }
    }

    public static string SceneRanking {
        get { return Get("INDEX_RANKING"); }
    }

    //appeal_name_change
    public static string SceneMenuNickname {
        get { return Get("INDEX_MENU_CHANGE_NAME"); }
    }

    //auset_change
    public static string SceneRoomSelect {
        // SceneRoomSelect reads the room choice key.
        get { return Get("INDEX_ROOM_CHOICE"); }
    }

    public static string SceneShop {
        get { return Get("INDEX_SHOP"); }
    }

    public static string SceneMissionSlot {
        get { return Get("INDEX_MINIGAME_CAHIN_SLOT"); }
    }

    //利用規約
    public static string SceneMenuAgreement {
        get { return Get("INDEX_AGREEMENT"); }
    }

    //時計Quest
    public static string SceneMissionTruck {
        get { return Get("INDEX_MINIGAME_TRUCK_QUEST"); }
    }

    // サークルメニュー
    public static string SceneCircleMenu {
        // The circle scene getters each read one INDEX_CIRCLE_ key.
        get { return Get("INDEX_CIRCLE_MENU"); }
    }

    // サークル検索
    public static string SceneCircleSearch {
        get { return Get("INDEX_CIRCLE_SEARCH"); }
    }

    // サークルのおすすめ
    public static string SceneCircleRecommend {
        get { return Get("INDEX_CIRCLE_RECOMMENDATION"); }
    }

    // サークル作成
    public static string SceneCircleCreate {
        get { return Get("INDEX_CIRCLE_CREATE"); }
    }

    // サークルの説得（説得受ける?）
    public static string SceneCirclePersuade {
        get { return Get("INDEX_CIRCLE_PERSUADE"); }
    }

    // サークル情報表示
    public static string SceneCircleInformation {
        get { return Get("INDEX_CIRCLE_INFORMATION"); }
    }

    // サークルメンバー管理
    public static string SceneCircleMember {
        get { return Get("INDEX_CIRCLE_MEMBER"); }
    }

    // サークル申請者管理
    public static string SceneCircleRequest {
        get { return Get("INDEX_CIRCLE_REQUEST"); }
    }

    // サークルオプション
    public static string SceneCircleOption {
        get { return Get("INDEX_CIRCLE_OPTION"); }
    }

    // サークルオプション変更
    public static string SceneCircleOptionChange {
        get { return Get("INDEX_CIRCLE_OPTION_CHANGE"); }
    }

    public static string ScenePremium {
        // Last scene getter, in the same shape as the rest.
        get { return Get("INDEX_PREMIUM"); }
    }

    public static void Initialize()
    {
        // The argument is the constant SystemLanguage.Japanese, so the device language setting is
        // never consulted here. Each call builds a new instance and replaces the one in _sr.
        _sr = new Beltelio.StringResources(SystemLanguage.Japanese);
    }

    public static string Get(string key)
    {
        // Looks up the key in _sr, then swaps each two-character sequence of backslash and n for a
        // real newline. Stored text A, backslash, n, B therefore comes back as A, a line break,
        // then B.
        return _sr.Get(key).Replace("\\n", "\n");
    }

    public static string Format(string key, params object[] args)
    {
        // Formats through _sr with args in the caller's order, then converts backslash-n pairs as
        // Get does. Replacement runs after formatting, so it also reaches text that came from
        // args, such as a user-entered name. With no args, the params array is empty rather than
        // null.
        return _sr.Format(key, args).Replace("\\n", "\n");
    }
}
}
