namespace ZendeTra
{
    /// <summary>
    /// 登録画面の表示状態 (吹き出しの文言の添字を兼ねる)
    /// </summary>
    internal enum isRegisitResponse
    {
        UNREGIST = 0,   // 名前入力
        REGIST = 1,     // 登録確認
    }
}
