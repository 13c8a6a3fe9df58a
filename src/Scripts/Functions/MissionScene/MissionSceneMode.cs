/// <summary>
/// ミッション画面の状態：ミッション選択か、ミニゲーム後のリザルトか
/// </summary>
public enum MissionSceneMode
{
    Mission,
    Result,
}
